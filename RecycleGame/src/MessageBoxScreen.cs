using System;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RecycleGame;
using RecycleGame.Gestures;
using RecycleGame.Languages;
using RecycleGame.Screens;

namespace RecycleGame
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : KinectScreen
    {
        #region Fields

        string message;

        InputAction menuSelect;
        InputAction menuCancel;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { 
        }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                this.message = message + "\n" + Strings.Yes + "\t\t\t" + Strings.No;
            }
            else
            {
                this.message = message;
            }

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

			menuSelect = new InputAction(
                    new[] { Buttons.A, Buttons.Start },
                    new[] { Keys.Space, Keys.Enter },
                    true);
			menuCancel = new InputAction(
                    new[] { Buttons.B, Buttons.Back },
                    new[] { Keys.Escape, Keys.Back },
                    true);

            gestureControllerPlayer1 = new GestureController();
            gestureControllerPlayer1.GestureRecognized += 
                new EventHandler<GestureEventArgs>(OnGestureRecognized);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                ContentManager content = ScreenManager.Game.Content;
            }
        }

        #endregion

        #region Handle Input

        enum Options
        {
            NoAction, Accept, Cancel
        }

        Options kinectOption = Options.NoAction;


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (menuSelect.Evaluate(input, ControllingPlayer, out playerIndex) ||
                kinectOption == Options.Accept)
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (menuCancel.Evaluate(input, ControllingPlayer, out playerIndex) ||
                kinectOption == Options.Cancel)
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }

            // Process Kinect input
            if (kinect.SkeletonPlayer1 != null)
            {
                gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(
                TransitionAlpha * 2f / 3);

            Vector2 textSize = font.MeasureString(message);

            // Center the message text in the viewport.
            Vector2 textPosition = (new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height)
                                   - textSize) / 2f;

            // Fade the popup alpha during transitions.
            Color textColor = Color.White * TransitionAlpha;

            // Draw the message box text.
            spriteBatch.Begin();

            spriteBatch.DrawString(font, message, textPosition, textColor);

            spriteBatch.End();
        }
        #endregion

        #region Gesture callbacks

        void OnGestureRecognized(object sender, GestureEventArgs e)
        {
            switch (e.GestureType)
            {
                case GestureType.Accept:
                    kinectOption = Options.Accept;
                    break;
                case GestureType.Cancel:
                    kinectOption = Options.Cancel;
                    break;
            }
        }

        #endregion
    }
}
