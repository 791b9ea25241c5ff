using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RecycleGame.Sprites
{
    /// <summary>
    /// Draws one frame of a horizontal strip of equal frames, centred on Position and scaled by
    /// Scale, and steps to the next frame every frameTime milliseconds. A strip that does not loop
    /// stops on its last frame, so a one-frame sprite stays drawn.
    /// </summary>
    class Animation
    {
        private int frameTime;
        private int elapsedTime;
        private int currentFrame;
        private Color color;

        public Texture2D SpriteStrip;
        public Vector2 Position;
        public Vector2 Scale;
        public int FrameWidth;
        public int FrameHeight;
        public int FrameCount;
        public bool Active;
        public bool Looping;

        public void Initialize(Texture2D texture, Vector2 position, int frameWidth, int frameHeight, int frameCount,
                               int frameTime, Color color, Vector2 scale, bool looping)
        {
            this.color = color;
            this.FrameWidth = frameWidth;
            this.FrameHeight = frameHeight;
            this.FrameCount = frameCount;
            this.frameTime = frameTime;
            this.Scale = scale;
            this.Looping = looping;
            this.Position = position;
            this.SpriteStrip = texture;

            elapsedTime = 0;
            currentFrame = 0;
            Active = true;
        }

        public void Update(GameTime gameTime)
        {
            if (!Active)
                return;

            elapsedTime += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (elapsedTime > frameTime)
            {
                elapsedTime = 0;
                if (currentFrame < FrameCount - 1)
                    currentFrame++;
                else if (Looping)
                    currentFrame = 0;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!Active || SpriteStrip == null)
                return;

            Rectangle sourceRect = new Rectangle(currentFrame * FrameWidth, 0, FrameWidth, FrameHeight);
            Vector2 origin = new Vector2(FrameWidth / 2f, FrameHeight / 2f);
            spriteBatch.Draw(SpriteStrip, Position, sourceRect, color, 0f, origin, Scale, SpriteEffects.None, 0f);
        }
    }
}
