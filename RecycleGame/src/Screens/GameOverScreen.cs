/*
 * Shows the end-of-game screen for one winning player and plays a game-over sound once. Either the
 * winner's accept input or a SwipeRight gesture from the winner's skeleton closes it and opens
 * SaveScoreScreen for that player. The constructor wires a gesture controller only for the winner.
 * Activate loads fonts, the sound and the language configuration from GameVariables. HandleInput
 * starts the sound and feeds the tracked skeleton to the controller each frame. Draw shows one
 * statistics column, or two in Versus mode.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using RecycleGame.Languages;
using RecycleGame.Gestures;
#endregion

namespace RecycleGame.Screens
{
    class GameOverScreen : KinectScreen
    {
        private GameLogic gameLogic;
        private SoundEffectInstance backgroundSong;
        /// <summary>
        /// Guards against a second Play call. The instance is not looped, so it returns to Stopped
        /// when it finishes. Without this flag, HandleInput would start it again.
        /// </summary>
        private bool backgroundSongOn = false;
        private ContentManager content;
        private SpriteFont headerFont;
        private SpriteFont gameFont;
        private RecycleGame.Configuration.GameConfiguration gameConfiguration;
        private GameVariables gameVariables;
        /// <summary>
        /// Both the player whose input is read and the player handed to SaveScoreScreen.
        /// </summary>
        private PlayerIndex winner;
        private InputAction accept;
        public GameOverScreen(PlayerIndex winner)
        {
            this.winner = winner;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            accept = new InputAction(new Buttons[] { Buttons.A }, new Keys[] { Keys.Enter }, true);

            // Only the controller HandleInput will use is created. Any winner other than
            // PlayerIndex.One takes the player-2 controller.
            if (winner == PlayerIndex.One)
            {
                gestureControllerPlayer1 = new Gestures.GestureController();
                gestureControllerPlayer1.GestureRecognized += new EventHandler<GestureEventArgs>(OnGestureRecognized);
            }
            else
            {
                gestureControllerPlayer2 = new Gestures.GestureController();
                gestureControllerPlayer2.GestureRecognized += new EventHandler<GestureEventArgs>(OnGestureRecognized);
            }
        }
        public override void Activate(bool instancePreserved)
        {
            // When the instance is preserved, its fields are kept, so loading is skipped. The
            // ContentManager is created only once and reused.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                headerFont = content.Load<SpriteFont>("headerFont");
                gameFont = content.Load<SpriteFont>("gamefont");

                gameVariables = GameVariables.Instance;
                // The Dictionary indexer throws if no configuration is stored for the current
                // language.
                gameConfiguration = gameVariables.Configuration[gameVariables.Language];

                // The asset name comes from the configuration's "GameOver" sound entry, so each
                // language can use its own file.
                SoundEffect gameOverMusic = content.Load<SoundEffect>(gameConfiguration.Sounds["GameOver"]);
                backgroundSong = gameOverMusic.CreateInstance();
                backgroundSong.IsLooped = false;
                backgroundSong.Volume = gameVariables.MusicVolume;

                gameLogic = new GameLogic();
                // Keeps the time spent loading from being reported as one long frame.
                ScreenManager.Game.ResetElapsedTime();
            }
        }
        public override void Deactivate()
        {
            base.Deactivate();
        }
        public override void Unload()
        {
            // Requires that Activate has created backgroundSong. Stopping happens before
            // content.Unload, which releases the fonts and sound loaded through this manager.
            if (backgroundSong.State == SoundState.Playing || backgroundSong.State == SoundState.Paused)
            {
                backgroundSong.Stop();
            }
            content.Unload();
        }
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // Playback starts on the first HandleInput call after loading.
            if (!backgroundSong.IsDisposed)
            {
                if (backgroundSong.State == SoundState.Stopped && !backgroundSongOn)
                {
                    backgroundSong.Play();
                    backgroundSongOn = true;
                }
            }
            if (input == null)
                throw new ArgumentNullException("input");
            // Look up inputs for the active player profile.
            PlayerIndex player;
            // Input is evaluated for the winner's index only.
            if (accept.Evaluate(input, winner, out player))
            {
                ExitScreen();
                ScreenManager.AddScreen(new SaveScoreScreen(winner), winner);
            }
            // (int)winner == 0 is PlayerIndex.One. Each branch updates its controller only while
            // that player's skeleton exists and is fully tracked, so untracked frames feed no
            // gestures.
            if ((int)winner == 0 && kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState == Microsoft.Kinect.SkeletonTrackingState.Tracked)
                gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
            if (winner == PlayerIndex.Two && kinect.SkeletonPlayer2 != null && kinect.SkeletonPlayer2.TrackingState == Microsoft.Kinect.SkeletonTrackingState.Tracked)
                gestureControllerPlayer2.UpdateAllGestures(kinect.SkeletonPlayer2);
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Rectangle screenArea = new Rectangle();
            spriteBatch.Begin();

            // Insets the area by 5% of the viewport on each side and makes it 90% as large. For
            // example, a 1280x720 viewport at the origin gives (64, 36, 1152, 648).
            screenArea = new Rectangle((int)(ScreenManager.GraphicsDevice.Viewport.X + ScreenManager.GraphicsDevice.Viewport.Width * 0.05), (int)(ScreenManager.GraphicsDevice.Viewport.Y + ScreenManager.GraphicsDevice.Viewport.Height * 0.05), (int)(ScreenManager.GraphicsDevice.Viewport.Width * 0.9), (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.9));
            gameLogic.DrawMessageArea(ScreenManager, screenArea, 5, Color.Gold);

            string winnerString;

            // Only Versus names the winner, built from Strings.Player, the number and Strings.Win.
            // Other modes show the fixed text "GAME OVER", which does not come from Strings.
            if(gameVariables.Mode == GameVariables.GameMode.Versus)
                winnerString = ((int)winner) == 0 ? Strings.Player + " 1 " + Strings.Win : Strings.Player + " 2 " + Strings.Win;
            else
                winnerString = "GAME OVER";

            Vector2 headerSize = headerFont.MeasureString(winnerString);
            // Centers the header horizontally by subtracting half its measured width from the
            // area's center. It sits one line spacing below the top.
            Vector2 headerPosition = new Vector2(screenArea.Center.X - headerSize.X / 2, screenArea.Top + headerFont.LineSpacing);
            spriteBatch.DrawString(headerFont, winnerString, headerPosition, Color.White);

            //Drawing statistics
            if (gameVariables.Mode != GameVariables.GameMode.Versus)
            {
                // Statistics start 10% of the area's width in from the left and two header heights
                // below the header.
                headerPosition = new Vector2(screenArea.Left + screenArea.Width * 0.1f, headerPosition.Y + headerSize.Y * 2);
                // The i-th key and the i-th value are paired by position. Each entry is drawn as
                // "key: " followed by its value, which starts at the measured width of the key
                // text. A key equal to "Fail" is red and all others are sea green. X then resets
                // to the column edge and Y moves down one line.
                for (int i = 0; i < gameVariables.Players[0].Statistics.Count; i++)
                {
                    spriteBatch.DrawString(gameFont, gameVariables.Players[0].Statistics.Keys.ElementAt(i) + ": ", 
                        headerPosition, gameVariables.Players[0].Statistics.Keys.ElementAt(i).Equals("Fail") == true ?
                        Color.Red : Color.SeaGreen);

                    headerPosition.X += gameFont.MeasureString(gameVariables.Players[0].Statistics.Keys.ElementAt(i) + ": ").X;
                    spriteBatch.DrawString(gameFont, gameVariables.Players[0].Statistics.Values.ElementAt(i).ToString(),
                        headerPosition, gameVariables.Players[0].Statistics.Keys.ElementAt(i).Equals("Fail") == true ?
                        Color.Red : Color.SeaGreen);

                    headerPosition.X = screenArea.Left + screenArea.Width * 0.1f;
                    headerPosition.Y += gameFont.LineSpacing;
                }
            }
            else
            {
                // Saved so both players' columns start at the same height.
                float tempY = headerPosition.Y + headerSize.Y * 2;

                headerPosition = new Vector2(screenArea.Left + screenArea.Width * 0.1f, tempY);

                spriteBatch.DrawString(gameFont, "Player 1", 
                    headerPosition, Color.White);
                headerPosition.Y += gameFont.LineSpacing;

                for (int i = 0; i < gameVariables.Players[0].Statistics.Count; i++)
                {
                    spriteBatch.DrawString(gameFont, gameVariables.Players[0].Statistics.Keys.ElementAt(i) + ": ",
                        headerPosition, gameVariables.Players[0].Statistics.Keys.ElementAt(i).Equals("Fail") == true ?
                        Color.Red : Color.SeaGreen);

                    headerPosition.X += gameFont.MeasureString(gameVariables.Players[0].Statistics.Keys.ElementAt(i) + ": ").X;
                    spriteBatch.DrawString(gameFont, gameVariables.Players[0].Statistics.Values.ElementAt(i).ToString(),
                        headerPosition, gameVariables.Players[0].Statistics.Keys.ElementAt(i).Equals("Fail") == true ?
                        Color.Red : Color.SeaGreen);

                    headerPosition.X = screenArea.Left + screenArea.Width * 0.1f;
                    headerPosition.Y += gameFont.LineSpacing;
                }

                //Second player statistics
                headerPosition = new Vector2(screenArea.Center.X + screenArea.Width * 0.1f, tempY);

                spriteBatch.DrawString(gameFont, "Player 2", 
                    headerPosition, Color.White);
                headerPosition.Y += gameFont.LineSpacing;

                for (int i = 0; i < gameVariables.Players[1].Statistics.Count; i++)
                {
                    spriteBatch.DrawString(gameFont, gameVariables.Players[1].Statistics.Keys.ElementAt(i) + ": ",
                        headerPosition, gameVariables.Players[1].Statistics.Keys.ElementAt(i).Equals("Fail") == true ?
                        Color.Red : Color.SeaGreen);

                    headerPosition.X += gameFont.MeasureString(gameVariables.Players[1].Statistics.Keys.ElementAt(i) + ": ").X;
                    spriteBatch.DrawString(gameFont, gameVariables.Players[1].Statistics.Values.ElementAt(i).ToString(),
                        headerPosition, gameVariables.Players[1].Statistics.Keys.ElementAt(i).Equals("Fail") == true ?
                        Color.Red : Color.SeaGreen);

                    // Resets to the second column's edge, not to screenArea.Left, so the values
                    // stay in their own column.
                    headerPosition.X = screenArea.Center.X + screenArea.Width * 0.1f;
                    headerPosition.Y += gameFont.LineSpacing;
                }
            }
            spriteBatch.End();
            
        }
        /// <summary>
        /// SwipeRight has the same effect as the accept input. All other gesture types are ignored.
        /// </summary>
        void OnGestureRecognized(object sender, GestureEventArgs e)
        {
            switch (e.GestureType)
            {
                case GestureType.SwipeRight:
                    {
                        ExitScreen();
                        ScreenManager.AddScreen(new SaveScoreScreen(winner), winner);
                        break;
                    }
                default: { break; }
            }
        }
    }
}
