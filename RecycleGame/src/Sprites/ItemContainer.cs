/*
 * Pairs a top and a bottom sprite for one recycling container and updates and draws both together.
 * The top is drawn first, so the bottom covers it where they overlap. GameLogic.SortSprites takes
 * only the bottom sprite into its depth-sorted list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace RecycleGame.Sprites
{
    class ItemContainer
    {
        private Sprite containerTop;
        private Sprite containerBottom;

        public Sprite ContainerTop
        {
            get { return containerTop; }
            set { containerTop = value; }
        }

        public Sprite ContainerBottom
        {
            get { return containerBottom; }
            set { containerBottom = value; }
        }

        public ItemContainer()
        {
            containerTop = new Sprite();
            containerBottom = new Sprite();
        }

        public void Update(GameTime gameTime)
        {
            containerTop.Update(gameTime);
            containerBottom.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            containerTop.Draw(spriteBatch);
            containerBottom.Draw(spriteBatch);
        }
    }
}
