using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RecycleGame;

namespace GameStateManagement
{
    /// <summary>
    /// One line of a menu: its text, where it is drawn, and the event raised when it is chosen.
    /// The selected entry is drawn yellow and pulses.
    /// </summary>
    class MenuEntry
    {
        private float selectionFade;

        public string Text { get; set; }

        public Vector2 Position { get; set; }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public MenuEntry(string text)
        {
            Text = text;
        }

        public virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            selectionFade = isSelected ? Math.Min(selectionFade + fadeSpeed, 1) : Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the text left-aligned at Position, centred on it vertically.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            Color color = (isSelected ? Color.Yellow : Color.White) * screen.TransitionAlpha;

            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            SpriteFont font = screen.ScreenManager.Font;
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            screen.ScreenManager.SpriteBatch.DrawString(font, Text, Position, color, 0,
                origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }

        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }
    }
}
