/*
 * Groups a belt sprite with its segment sprites and updates and draws them as one unit. The band
 * is drawn first, so the segments appear on top of it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace RecycleGame.Sprites
{
    class Conveyor
    {
        private Sprite band;
        private List<BandSegment> segments;

        public Sprite Band
        {
            get { return band; }
            set { band = value; }
        }

        public List<BandSegment> Segments
        {
            get { return segments; }
            set { segments = value; }
        }

        public Conveyor()
        {
            band = new Sprite();
            segments = new List<BandSegment>();
        }

        public void Update(GameTime gameTime)
        {
            band.Update(gameTime);
            for (int i = 0; i < segments.Count; i++)
            {
                // Each segment receives the band's bottom edge, which is its centre Y plus half
                // its scaled height. Example: centre 300, height 100 and scale 1 give 350.
                segments[i].Update(gameTime, band.Position.Y + band.Texture.Height * band.Scale.Y / 2);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            band.Draw(spriteBatch);
            foreach (BandSegment segment in segments)
            {
                segment.Draw(spriteBatch);
            }
        }
    }
}
