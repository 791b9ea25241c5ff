/*
 * Sprite pairs a position, scale and texture with an Animation that does the actual updating and
 * drawing. Initialize must run before Update or Draw, since both dereference the animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RecycleGame.Sprites
{
    class Sprite
    {
        private Vector2 position;
        public Vector2 Position
        {
            get { return position;}
            set { position = value; }
        }

        private Vector2 scale;
        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        private Texture2D texture;
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public bool active;
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        private Animation animation;
        public Animation SpriteAnimation
        {
            get { return animation; }
            set { animation = value; }
        }

        public void Initialize(Animation animation, Vector2 position)
        {
            this.animation = animation;
            this.position = position;
        }

        /// <summary>
        /// Only the position is pushed into the animation; scale is not copied here.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            animation.Position = position;
            animation.Update(gameTime);
        }

        /// <summary>
        /// The texture is reassigned to the animation on every draw, so a changed Texture shows on
        /// the next frame.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            animation.SpriteStrip = texture;
            animation.Draw(spriteBatch);
        }
    }
}
