/*
 * Shows a popup that dims the game beneath it and centres a "Waiting for N player(s)" message,
 * then closes itself once the Kinect tracks player 1 and, if two are needed, player 2 as well. The
 * arcade screen adds it with 1 when player 1's skeleton is not tracked.
 */
using System;
using Microsoft.Kinect;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace RecycleGame.Screens
{
    /// <summary>
    /// A popup over a game while the Kinect is on but the players it needs (1, or 2) are not
    /// tracked; it closes once they are.
    /// </summary>
    class WaitingForPlayersScreen : KinectScreen
    {
        /// <summary>
        /// Any value below 2 makes the exit check look at player 1 only.
        /// </summary>
        private int players;

        public WaitingForPlayersScreen(int players)
        {
            this.players = players;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // A null skeleton counts as untracked, so the popup stays up until a tracked skeleton
            // arrives.
            if (IsTracked(kinect.SkeletonPlayer1) && (players < 2 || IsTracked(kinect.SkeletonPlayer2)))
                ExitScreen();
        }

        private static bool IsTracked(Skeleton skeleton)
        {
            return skeleton != null && skeleton.TrackingState == SkeletonTrackingState.Tracked;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darkens to at most two-thirds black, so the game stays faintly visible.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2f / 3);

            string message = "Waiting for " + players + (players == 1 ? " player" : " players");
            Vector2 viewport = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            spriteBatch.Begin();
            // Centred by halving viewport minus text size: an 800x600 viewport and 200x30 text
            // give (300, 285).
            spriteBatch.DrawString(font, message, (viewport - font.MeasureString(message)) / 2, Color.White * TransitionAlpha);
            spriteBatch.End();
        }
    }
}
