/*
 * Runs one player's round. Each call to HandleInput reads Kinect gestures, or gamepad and keyboard
 * presses when no skeleton is tracked, and turns them into piston pushes. It then lets GameLogic
 * resolve active pistons, add items and adjust difficulty before the conveyor, piston, container
 * and item controllers update. OnGestureRecognized pushes pistons the same way when a gesture
 * event arrives. Draw shows the message, credits and score, then the sprite list that HandleInput
 * rebuilds. Activate must run first, because it creates the content, font, player, logic and
 * looping song that the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Kinect;

using GameStateManagement;
using RecycleGame.Configuration;

using RecycleGame.Sprites;
using RecycleGame.Gestures;
using RecycleGame.Gestures.Segments;
using RecycleGame.Languages;

namespace RecycleGame.Screens
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// They may depend on a particular snapshot being supplied
    /// when we activate, so unlike lower level screens, we control the
    /// activation parameter and can trust that it will not be null.
    /// </summary>
    internal class TestScreen : KinectScreen
    {
        /// <summary>
        /// Text shown at the top left. It is set from GameLogic when a bonus is activated or when
        /// ActivePistonsUpdate reports a change, and it is cleared once messageTimer runs out.
        /// </summary>
        private String message = "";
        /// <summary>
        /// Seconds left for the current message. HandleInput subtracts the frame's elapsed time
        /// each call and puts it back to 2.5 when it clears the message.
        /// </summary>
        private Single messageTimer = 2.5f;
        //Graphic
        private List<Sprite> sprites;
        //Load Config
        private SoundEffectInstance backgroundSong;
        /// <summary>
        /// Set true the first time the song is started, so Update never starts it a second time.
        /// </summary>
        private Boolean backgroundSongOn = false;
        private ContentManager content;
        private SpriteFont gameFont;
        private List<Piston> activePistonsPlayer1 = new List<Piston>();
        private Boolean pauseGesture;
        /// <summary>
        /// Fade amount between 0 and 1. Update moves it by 1/32 per call, so a full fade in or out
        /// takes 32 updates.
        /// </summary>
        private Single pauseAlpha;
        private InputAction pauseAction, accept, testing;
        private GameVariables gameVariables;
        private GameConfiguration gameConfiguration;
        private Player player1;
        private GameLogic gameLogic;
        /// <summary>
        /// Seconds since the last item was added. HandleInput sets it to 0 when NextItemUpdate
        /// returns true, and otherwise keeps adding elapsed time.
        /// </summary>
        private Single nextItemTimer = 0f;

        //metodo para configuracoes iniciais
        public TestScreen()
        {
            //set the transitions ons time
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // The trailing true is the GameStateManagement newPressOnly flag, so holding Start,
            // Back or Escape opens the pause menu once rather than on every frame.
            pauseAction = new InputAction(
                new Buttons[] { Buttons.Start, Buttons.Back },
                new Keys[] { Keys.Escape },
            true);
            //"A" button or Enter
            accept = new InputAction(
                new Buttons[] { Buttons.A },
                new Keys[] { Keys.Enter },
            true);
            //Right arrow key
            testing = new InputAction(
                new Buttons[] { Buttons.DPadRight },
                new Keys[] { Keys.Right },
            true);
            //hook up the gesture event raised
            this.gestureControllerPlayer1.GestureRecognized += new EventHandler<GestureEventArgs>(
        OnGestureRecognized);

        }

        //metodo para carregar os conteudos do jogo
        public override void Activate(Boolean instancePreserved)
        {
            // Content, player, logic and song are built only on a fresh activation; a preserved
            // instance keeps what it already has.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                //we preload the gamefont for gameplay
                gameFont = content.Load<SpriteFont>("gamefont");
                gameVariables = GameVariables.Instance;
                //getting player
                player1 = gameVariables.Players[0];
                this.gameLogic = new GameLogic();
                // Picks the configuration whose key equals the current language, so Language must
                // name a loaded configuration before this screen activates.
                this.gameConfiguration = this.gameVariables.Configuration[this.gameVariables.Language];
                sprites = new List<Sprite>();
                SoundEffect song = content.Load<SoundEffect>(gameConfiguration.Sounds["Game"]);
                backgroundSong = song.CreateInstance();
                backgroundSong.IsLooped = true;
                // The volume is read once here, so MusicVolume changes made elsewhere apply from
                // the next activation.
                backgroundSong.Volume = gameVariables.MusicVolume;
                //one more time to make sure we are ready to start
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        //voltando ao estado desativado
        public override void Deactivate()
        {
            base.Deactivate();
        }

        //release the graphical content for this screen
        public override void Unload()
        {
            // The song instance belongs to this screen's content, so it is stopped whether it is
            // playing or paused before content.Unload releases it.
            if ((backgroundSong.State == SoundState.Playing) || (backgroundSong.State == SoundState.Paused))
            {
                backgroundSong.Stop();
            }
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                           bool coveredByOtherScreen)
        {
            // Passes false instead of coveredByOtherScreen, so the base class is never told this
            // screen is covered; the real flag still drives the pause fade below.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (!backgroundSong.IsDisposed)
            {
                // Starts the looping song only while it is stopped and has never been started;
                // after that the flag keeps this from firing again.
                if ((backgroundSong.State == SoundState.Stopped) && !backgroundSongOn)
                {
                    backgroundSong.Play();
                    backgroundSongOn = true;
                }
            }

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (backgroundSong.State == SoundState.Paused)
                backgroundSong.Resume();
            // no credits
            if (player1.Credits < 1)
            {
                // With no credits left, the screen exits and a game-over screen for player one
                // replaces it. No input is read on this path.
                this.ExitScreen();
                ScreenManager.AddScreen(new GameOverScreen(PlayerIndex.One), ControllingPlayer);
            }
            else
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                // ControllingPlayer.Value requires this screen to have been added with a
                // controlling player; a null one would throw here.
                int playerIndex = (int)ControllingPlayer.Value;

                var gamePadState = input.CurrentGamePadStates[playerIndex];
                // True only on the frame a pad that was connected is seen as disconnected; for
                // example, unplugging pad one mid-round opens the pause menu.
                var gamePadDisconnected = !gamePadState.IsConnected &&
                                          input.GamePadWasConnected[playerIndex];

                PlayerIndex player;
                // Any of the three triggers pauses the song before the pause menu is added on top.
                // HandleInput resumes the song at its start whenever it finds it paused.
                if (pauseAction.Evaluate(input, ControllingPlayer, out player) || gamePadDisconnected || pauseGesture)
                {
                    backgroundSong.Pause();
                    ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                    pauseGesture = false;
                } 
                    #region Kinect
                    // A tracked skeleton sends all control through gestures, which raise
                    // OnGestureRecognized. Gamepad, keyboard and the bonus button are read only
                    // when no skeleton is tracked.
                    if (kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked)
                {
                    gestureControllerPlayer1.UpdateAllGestures(
                        kinect.SkeletonPlayer1);
                }
                else
                {
                    // GestureType.None tells the pistons controller to read the input state
                    // instead of a gesture; the out parameter reports which player's controls
                    // pushed.
                    Piston p = player1.PistonsController.Push(GestureType.None, input, PlayerIndex.One, out player);
                    if (p != null)
                    {
                        // Keeps the piston when the pushing player matches the piston's owner, or
                        // when pad Two or pad Three has not been connected.
                        if ((player == p.Player) || (!input.GamePadWasConnected[(int)PlayerIndex.Two] || !input.GamePadWasConnected[(int)PlayerIndex.Three]))
                        {
                            player1.ActivePistons.Add(p);
                        }
                    }

                    // A new press of A or Enter asks GameLogic for a bonus item; the message is
                    // copied only when a bonus other than None was granted.
                    if (accept.Evaluate(input, PlayerIndex.One, out player))
                    {
                        //decides what bonus it can give
                        if ((gameLogic.ActivateBonusItem(player1) != GameVariables.BonusType.None))
                        {
                            message = gameLogic.Message;
                            messageTimer = gameLogic.MessageTimer;
                        }
                    }
                }
                #endregion
                    // ActivePistonsUpdate returns true when it has a new message to show, which is
                    // then copied with its display time.
                    if(gameLogic.ActivePistonsUpdate(player1))
                    {
                        message = gameLogic.Message;
                        messageTimer = gameLogic.MessageTimer;
                    }
                    
                    //only updates if the time has passed
                    nextItemTimer = gameLogic.NextItemUpdate(player1, nextItemTimer) ? 0f : nextItemTimer;
                    //more items at each instance of the game
                    gameLogic.MoreItemsDifficultyUpdate(player1);
                    //item speed depends on the current quantity of items in the board
                    gameLogic.SpeedDifficultyUpdate(player1);
                    // An expired message is blanked and the timer restored to 2.5 seconds, ready
                    // for the next message.
                    if(messageTimer <= 0f)
                    {
                        this.message = "";
                        this.messageTimer = 2.5f;
                    }
                    player1.ConveyorController.Update(gameTime);
                    player1.PistonsController.Update(gameTime);
                    player1.ContainersController.Update(gameTime);
                    //sorting the sprites
                    player1.ItemsController.Update(gameTime, 0);
                    // Rebuilt from scratch on every call, so Draw always shows the order GameLogic
                    // returns for the current frame.
                    sprites.Clear();
                    sprites.AddRange(gameLogic.SortSprites(player1));
                   //increase elapsed time
                    nextItemTimer += (Single)gameTime.ElapsedGameTime.TotalSeconds;
                    messageTimer -= (Single)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            // HUD lines sit 20 pixels apart at x = 10, starting at y = 40.
            spriteBatch.DrawString(gameFont, this.message, new Vector2(10, 40), Color.White);
            spriteBatch.DrawString(gameFont, "credits: " + player1.Credits, new Vector2(10, 60), Color.White);
            spriteBatch.DrawString(gameFont, "score: " + player1.Score, new Vector2(10, 80), Color.White);
            //drawing the conveyor for player 1
            player1.ConveyorController.Draw(spriteBatch);
            foreach (ItemContainer container in player1.ContainersController.Containers)
                container.ContainerTop.Draw(spriteBatch);
            // SpriteBatch draws in call order here, so items and pistons appear over the conveyor
            // and container tops.
            foreach (Sprite sprite in sprites)
                sprite.Draw(spriteBatch);
            #region kinect
            //Kinect
            if (this.kinect.SkeletonPlayer1 != null)
            {
                // Drawn last, the depth image covers the top left corner above the game, sized to
                // the color frame's width and height.
                spriteBatch.Draw(this.kinect.DepthVideo, new Rectangle(0, 0, kinect.ColorVideo.Width,
            kinect.ColorVideo.Height), Color.White);
            } 
            #endregion
            spriteBatch.End();

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // With the screen fully shown and pauseAlpha at 1, this is Lerp(0, 1, 0.5) = 0.5,
                // so the game is dimmed by half behind the pause menu.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }
        //event that does the gestures actions
        private void OnGestureRecognized(object sender, GestureEventArgs e)
        {
            // Gestures are ignored while another screen, such as the pause menu, has focus.
            if (IsActive)
            {
                PlayerIndex player;
                Piston p = null;
                switch (e.GestureType)
                {
                    case GestureType.SwipeLeft:
                        // Every swipe passes null input, so the pistons controller chooses the
                        // piston from the gesture type alone.
                        p = player1.PistonsController.Push(GestureType.SwipeLeft, null, ControllingPlayer, out player);
                        break;
                    case GestureType.SwipeRight:
                        p = player1.PistonsController.Push(GestureType.SwipeRight, null, ControllingPlayer, out player);
                        break;
                    case GestureType.HighSwipeLeft:
                        p = player1.PistonsController.Push(GestureType.HighSwipeLeft, null, ControllingPlayer, out player);
                        break;
                    case GestureType.HighSwipeRight:
                        p = player1.PistonsController.Push(GestureType.HighSwipeRight, null, ControllingPlayer, out player);
                        break;
                    case GestureType.LowSwipeLeft:
                        p = player1.PistonsController.Push(GestureType.LowSwipeLeft, null, ControllingPlayer, out player);
                        break;
                    case GestureType.LowSwipeRight:
                        p = player1.PistonsController.Push(GestureType.LowSwipeRight, null, ControllingPlayer, out player);
                        break;
                    // recalibrate skeleton position X and Z
                    case GestureType.Accept:
                        // Accept recalibrates the sensor instead of pushing a piston, so p stays
                        // null.
                        kinect.Calibration();
                        break;
                    case GestureType.Pause:
                        if (this.IsActive)
                        {
                            backgroundSong.Pause();
                            // A null controlling player lets any player drive the pause menu,
                            // unlike the gamepad path, which passes ControllingPlayer.
                            ScreenManager.AddScreen(new PauseMenuScreen(), null);
                        }
                        break;
                    case GestureType.Cancel:
                        break;
                }
                if (p != null)
                {
                    // Only pistons owned by player one are kept. Gestures come from player one's
                    // skeleton only.
                    if (p.Player == PlayerIndex.One)
                    {
                        player1.ActivePistons.Add(p);
                    }
                }
            }
        }
    }
}
