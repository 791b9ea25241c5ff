/*
 * Builds and drives the conveyor display. Initialize loads the belt and segment textures, sizes
 * the belt to three quarters of the screen height and creates ten segments spread evenly in time
 * along it. Each segment moves down the belt on a speed-plus-acceleration curve whose constants
 * come from the belt's drawn height and difficulty.TargetTime. It also widens as it moves away
 * from the belt top. Update and Draw only delegate to the Conveyor, and Initialize must run first
 * because the other methods read the band texture and the segment list it fills.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using Microsoft.Xna.Framework.Content;

using RecycleGame.Sprites;
using RecycleGame.Configuration;

namespace RecycleGame
{
    class ConveyorController
    {
        /// <summary>
        /// TargetTime is read from here every time speeds are computed, so timing follows whatever
        /// it holds at the moment of the call.
        /// </summary>
        private Difficulty difficulty;

        private Conveyor conveyor;
        private ContentManager content;
        ScreenManager screenManager;
        GameConfiguration gameConfiguration;

        public Conveyor Conveyor
        {
            get { return conveyor; }
            set { conveyor = value; }
        }

        public ConveyorController(Conveyor conveyor, ContentManager content, ScreenManager screenManager, Difficulty difficulty)
        {
            this.conveyor = conveyor;
            this.content = content;
            this.screenManager = screenManager;
            this.difficulty = difficulty;

            GameVariables gameVariables = GameVariables.Instance;
            // Takes the configuration for the current language; the texture names used in
            // Initialize are looked up in it.
            this.gameConfiguration = gameVariables.Configuration[gameVariables.Language];
        }

        public void Initialize()
        {
            conveyor.Band.SpriteAnimation = new Animation();
            conveyor.Band.Texture = content.Load<Texture2D>(gameConfiguration.Conveyor["TextureNameBody"]);
            // The same factor is used on both axes so the belt keeps its aspect; with a 720-pixel
            // viewport and a 600-pixel texture it is 0.75 * 720 / 600 = 0.9, giving a drawn height
            // of 540.
            conveyor.Band.Scale = new Vector2(0.75f * screenManager.GraphicsDevice.Viewport.Height / conveyor.Band.Texture.Height, 0.75f * screenManager.GraphicsDevice.Viewport.Height / conveyor.Band.Texture.Height);

            conveyor.Band.SpriteAnimation.Initialize(conveyor.Band.Texture, Vector2.Zero, conveyor.Band.Texture.Width,
                conveyor.Band.Texture.Height, 1, 0, Color.White, conveyor.Band.Scale, false);

            // Centred horizontally and placed 10% of the viewport height below the vertical
            // middle: 360 + 72 = 432 on a 720-pixel viewport.
            conveyor.Band.Position = new Vector2(screenManager.GraphicsDevice.Viewport.Width/2, screenManager.GraphicsDevice.Viewport.Height/2+screenManager.GraphicsDevice.Viewport.Height*0.1f);

            // Ten segments match the divisor 10 used for SegmentSeparation and for the start-time
            // spacing below.
            for (int i = 0; i < 10; i++)
            {
                BandSegment segment = new BandSegment();
                segment.InitialScale = 0.23f * conveyor.Band.Scale.X;
                // Segments start at 23% of the belt scale, and the rate is chosen so the width
                // reaches the belt scale after a full drawn belt height: (0.9 - 0.207) / 540 ≈
                // 0.00128 per pixel.
                segment.IncreaseRate = ( conveyor.Band.Scale.Y - segment.InitialScale)/(conveyor.Band.Texture.Height*conveyor.Band.Scale.Y);

                // The track starts half the drawn belt height above Band.Position.Y: 432 - 270 =
                // 162 in the example.
                segment.InitialPosition = conveyor.Band.Position.Y - ((conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / 2.0f);
                segment.SegmentSeparation = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / 10;

                // targetSpeed covers the drawn belt height in TargetTime; segments start at a
                // third of it and gain the other two thirds over TargetTime, so with TargetTime 3
                // the values are 180, 60 and 40.
                float targetSpeed = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / difficulty.TargetTime;
                segment.InitialSpeed = targetSpeed / 3.0f;              
                segment.Acceleration = ( targetSpeed - segment.InitialSpeed ) / difficulty.TargetTime;

                // Staggering the clocks by a tenth of TargetTime spreads the segments along the
                // belt instead of stacking them at the top.
                segment.Seconds = i * (difficulty.TargetTime / 10.0f);

                // This is the same formula as BandSegment.Update; segment 5 at 1.5 s sits at 162 +
                // 60 * 1.5 + 40 * 2.25 = 342.
                segment.Position = new Vector2(conveyor.Band.Position.X, segment.InitialPosition + segment.InitialSpeed * segment.Seconds + segment.Acceleration * segment.Seconds * segment.Seconds);

                segment.SpriteAnimation = new Animation();
                segment.Texture = content.Load<Texture2D>(gameConfiguration.Conveyor["TextureNameSegment"]);
                // Only the X scale grows with distance; Y stays 1.
                segment.Scale = new Vector2(segment.InitialScale + segment.IncreaseRate * (segment.Position.Y - segment.InitialPosition), 1);    

                segment.SpriteAnimation.Initialize(segment.Texture, Vector2.Zero, segment.Texture.Width, segment.Texture.Height, 1, 0, Color.Black, segment.Scale, true);
                conveyor.Segments.Add(segment);
            }
        }

        public void Update(GameTime gameTime)
        {
            conveyor.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            conveyor.Draw(spriteBatch);
        }

        /// <summary>
        /// Recomputes the speeds from the current TargetTime and restarts every segment clock at
        /// its staggered value, so positions derived from Seconds return to the initial spread.
        /// </summary>
        public void IncreaseSpeed()
        {
            float targetSpeed = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / difficulty.TargetTime;
            float initialSpeed = targetSpeed / 3.0f;
            float acceleration = (targetSpeed - initialSpeed) / difficulty.TargetTime;
            for (int i = 0; i < conveyor.Segments.Count; i++)
            {
                
                conveyor.Segments[i].InitialSpeed = initialSpeed;
                conveyor.Segments[i].Acceleration = acceleration;
                conveyor.Segments[i].Seconds = i * (difficulty.TargetTime / 10.0f);
            }
        }

        /// <summary>
        /// Performs the same recomputation as IncreaseSpeed, so the resulting speed depends only on
        /// the TargetTime difficulty holds at call time.
        /// </summary>
        public void DecreaseSpeed()
        {

            float targetSpeed = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / difficulty.TargetTime;
            float initialSpeed = targetSpeed / 3.0f;
            float acceleration = (targetSpeed - initialSpeed) / difficulty.TargetTime;
      
            for (int i = 0; i < conveyor.Segments.Count; i++)
            {
                conveyor.Segments[i].InitialSpeed = initialSpeed;
                conveyor.Segments[i].Acceleration = acceleration;
                conveyor.Segments[i].Seconds = i * (difficulty.TargetTime / 10.0f);
            }
        }

        /// <summary>
        /// Multiplies the belt and every segment by scale, then re-derives width growth, track
        /// start and speeds from the new drawn height. Seconds is kept, so each segment stays at
        /// the same point in its cycle.
        /// </summary>
        public void ModifyScale(float scale)
        {

            conveyor.Band.Scale = new Vector2(conveyor.Band.Scale.X * scale , conveyor.Band.Scale.Y * scale);
            conveyor.Band.SpriteAnimation.Scale = conveyor.Band.Scale;

            for (int i = 0; i < conveyor.Segments.Count; i++)
            {
                conveyor.Segments[i].InitialScale = conveyor.Segments[i].InitialScale * scale;
                conveyor.Segments[i].IncreaseRate = (conveyor.Band.Scale.Y - conveyor.Segments[i].InitialScale) / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y);

                conveyor.Segments[i].SegmentSeparation = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / 10;
                // Besides the half belt height, this start also subtracts 10% of the viewport
                // height, the amount Initialize added below the middle when placing the belt.
                conveyor.Segments[i].InitialPosition = conveyor.Band.Position.Y - screenManager.GraphicsDevice.Viewport.Height*0.1f - ((conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / 2);

                conveyor.Segments[i].SegmentSeparation = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / 10;

                float targetSpeed = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / difficulty.TargetTime;
                conveyor.Segments[i].InitialSpeed = targetSpeed / 3.0f;
                conveyor.Segments[i].Acceleration = (targetSpeed - conveyor.Segments[i].InitialSpeed) / difficulty.TargetTime;

                // Both axes are multiplied, so after this call the Y scale equals scale rather
                // than 1.
                conveyor.Segments[i].Scale = new Vector2(conveyor.Segments[i].Scale.X * scale, conveyor.Segments[i].Scale.Y * scale);
                conveyor.Segments[i].SpriteAnimation.Scale = conveyor.Segments[i].Scale;

            }
        }

        /// <summary>
        /// Moves the belt to fractions of the viewport, so 0.5 and 0.6 on a 1280x720 viewport give
        /// (640, 432), then re-places the segments at the new X. InitialPosition is left unchanged,
        /// so the vertical track stays where Initialize or ModifyScale last put it.
        /// </summary>
        public void ModifyPostion(float relativeX, float relativeY)
        {
            conveyor.Band.Position = new Vector2(screenManager.GraphicsDevice.Viewport.Width * relativeX, screenManager.GraphicsDevice.Viewport.Height * relativeY);

            for (int i = 0; i < conveyor.Segments.Count; i++)
            {
                conveyor.Segments[i].Position = new Vector2(conveyor.Band.Position.X, conveyor.Segments[i].InitialPosition + conveyor.Segments[i].InitialSpeed * conveyor.Segments[i].Seconds + conveyor.Segments[i].Acceleration * conveyor.Segments[i].Seconds * conveyor.Segments[i].Seconds);
            }
        }
    }
}
