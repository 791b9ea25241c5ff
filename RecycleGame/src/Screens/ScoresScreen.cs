/*
 * Shows a highscore list fetched when the screen is activated, and leaves on the back button, the
 * Escape key, or a Cancel gesture from player one's tracked skeleton. Activate loads the font and
 * asks Highscore for the table; a failed fetch is only logged, which leaves the table null on
 * first activation. DrawHighscore then fails on its first access to the table, and its catch
 * prints a connection notice instead of rows, so the failure never leaves the draw call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using Microsoft.Xna.Framework.Content;
using RecycleGame.Scores.Highscore;
using System.Diagnostics;
using Microsoft.Kinect;

namespace RecycleGame.Screens
{
    class ScoresScreen : KinectScreen
    {
        private ContentManager content;
        private SpriteFont gameFont;

        private Highscore highscore;
        private HighscoreTable highscoreTable;
        private GameVariables gameVariables;
        
        private InputAction back;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ScoresScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            back = new InputAction(
                 new Buttons[] { Buttons.B },
                 new Keys[] {Keys.Escape},
                 true);

            // Gesture events for player one are routed to OnGestureRecognized.
            this.gestureControllerPlayer1 = new Gestures.GestureController();
            this.gestureControllerPlayer1.GestureRecognized += new EventHandler<Gestures.GestureEventArgs>(OnGestureRecognized);
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                gameFont = content.Load<SpriteFont>("gamefont");
                gameVariables = GameVariables.Instance;

                highscore = new Highscore();

                try
                {  
                    highscoreTable = highscore.getScore();
                }
                catch (Exception e)
                {
                    Debugger.Log(1, "Connection error", e.Message);
                }              

                // Tells the game loop not to catch up for the time spent loading, which includes
                // the network fetch above.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }
        
        /// <summary>
        /// Unload graphics content used by the screen.
        /// </summary>
        public override void Unload()
        {
            content.Unload();
        }

        /// <summary>
        /// Responds to user input, leaving the screen on back input
        /// and feeding the tracked skeleton to the gesture controller.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;

            if (back.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }

            // Only a fully tracked skeleton is fed to the gesture controller, and this runs on
            // every input pass whether or not back was pressed.
            if (this.kinect.SkeletonPlayer1 != null && this.kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked)
                this.gestureControllerPlayer1.UpdateAllGestures(this.kinect.SkeletonPlayer1);
        }
        

        /// <summary>
        /// Draws the highscores.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            DrawHighscore();

            spriteBatch.End();
        }

        public void DrawHighscore()
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            // Names sit at a quarter of the viewport width and scores at three fifths. Example: an
            // 800-wide viewport gives 200 and 480. The quarter is computed in integer arithmetic
            // before it becomes a float.
            float horizontalOffset = ScreenManager.GraphicsDevice.Viewport.Width / 4;
            float rightOffset = ScreenManager.GraphicsDevice.Viewport.Width * 3/5;

            spriteBatch.DrawString(gameFont, "Highscores", new Vector2(horizontalOffset, 0), Color.White);
            try
            {
                for (int i = 0; i < highscoreTable.getHighscoreLength(); i++)
                {
                    HighscoreEntry highscoreEntry = (HighscoreEntry) highscoreTable.ScoreArray[i];
                    // Row i is drawn i + 1 lines below the title at y 0, so rank 1 sits one
                    // LineSpacing under the heading.
                    spriteBatch.DrawString(gameFont, (i + 1) + ". " + highscoreEntry.Name, new Vector2(horizontalOffset, gameFont.LineSpacing + gameFont.LineSpacing * i), Color.White);
                    spriteBatch.DrawString(gameFont, highscoreEntry.Score.ToString(), new Vector2(rightOffset, gameFont.LineSpacing + gameFont.LineSpacing * i), Color.White);
                }
            }
            catch (Exception e)
            {
                //This happens if there is something wrong at the database side
                spriteBatch.DrawString(gameFont, "Could not connect to the Database", new Vector2(horizontalOffset, gameFont.LineSpacing + gameFont.LineSpacing * 3), Color.White);
                // Rows drawn before the exception stay on screen, and the notice lands four lines
                // below the title. This runs on every frame while the table stays unavailable.
                Debugger.Log(1, "Connection error", e.Message);
            }

        }

        private void OnGestureRecognized(object sender, Gestures.GestureEventArgs e)
        {
            // Only Cancel is acted on; every other recognized gesture is ignored.
            switch (e.GestureType)
            {
                case Gestures.GestureType.Cancel:
                    this.ExitScreen();
                    break;
            }
        }
    }
}
