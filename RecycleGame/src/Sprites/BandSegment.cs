/*
 * A single moving stripe of the conveyor. Each Update advances its own clock, places it at
 * initialPosition + initialSpeed*t + acceleration*t² and sends it back to the top once it passes
 * the limit it is given. Its X scale grows linearly with distance from the top, and all its motion
 * constants are set from outside by ConveyorController.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

 namespace RecycleGame.Sprites
{
    class BandSegment : Sprite
    {
        private float seconds = 0; //number of seconds since the beginning of the targetTime
        private float initialPosition;
        private float initialSpeed;
        private float acceleration;
        private float initialScale;
        private float increaseRate;
        private float segmentSeparation;

        public float Seconds
        {
            get { return seconds; }
            set { seconds = value; }
        }

        public float InitialPosition
        {
            get { return initialPosition; }
            set { initialPosition = value; }
        }
        public float InitialSpeed
        {
            get { return initialSpeed; }
            set { initialSpeed = value; }
        }

        public float Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        public float InitialScale
        {
            get { return initialScale; }
            set { initialScale = value; }
        }

        public float IncreaseRate
        {
            get { return increaseRate; }
            set { increaseRate = value; }
        }

        public float SegmentSeparation
        {
            get { return segmentSeparation; }
            set { segmentSeparation = value; }
        }

        /// <summary>
        /// limitConveyor is the Y beyond which the segment wraps, supplied by the caller on every
        /// frame.
        /// </summary>
        public void Update(GameTime gameTime, float limitConveyor)
        {
            seconds += (float)gameTime.ElapsedGameTime.TotalSeconds;
            this.Position = new Vector2(this.Position.X, initialPosition + initialSpeed * seconds + acceleration * seconds * seconds);

            //Reset position
            if (this.Position.Y > limitConveyor)
            {
                this.Position = new Vector2(this.Position.X, initialPosition);
                // Resetting the clock restarts the curve, so the next frame begins again at
                // initialPosition with initialSpeed.
                seconds = 0;
            }

            // With initialScale 0.207 and rate 0.00128, a segment 270 pixels down is about 0.207 +
            // 0.346 = 0.553 wide; right after a reset it is back at initialScale.
            this.Scale = new Vector2(initialScale + increaseRate * (Position.Y - initialPosition), this.Scale.Y);

            // The animation is given the new scale and position before its own Update runs.
            this.SpriteAnimation.Scale = this.Scale;
            this.SpriteAnimation.Position = this.Position;
            this.SpriteAnimation.Update(gameTime);
        }
    }
    
}
