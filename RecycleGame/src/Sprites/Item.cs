/*
 * Item is a sprite that moves and grows each frame. Update advances its elapsed time and moves it
 * along the Y axis by a time-based formula or sideways by a fixed step. It then scales the item by
 * how far Y has moved from its start and passes position and scale to its animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RecycleGame.Sprites
{
    class Item : Sprite
    {    
        public enum DirectionEnum { Straight = 0, Right = 1, Left = 2};

        private string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Seconds since the item began moving. This keeps accumulating in every direction, so
        /// switching back to Straight puts Y where the formula gives for the whole elapsed time.
        /// </summary>
        private float seconds = 0;
        public float Seconds
        {
            get { return seconds; }
            set { seconds = value; }
        }

        private float initialPosition;
        public float InitialPosition
        {
            get { return initialPosition; }
            set { initialPosition = value; }
        }

        private float initialScalePosition;
        public float InitialScalePosition
        {
            get { return initialScalePosition; }
            set { initialScalePosition = value; }
        }

        private float initialSpeed;
        public float InitialSpeed
        {
            get { return initialSpeed; }
            set { initialSpeed = value; }
        }

        private float acceleration;
        public float Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }      

        private float initialScale;
        public float InitialScale
        {
            get { return initialScale; }
            set { initialScale = value; }
        }

        private float increaseRate;
        public float IncreaseRate
        {
            get { return increaseRate; }
            set { increaseRate = value; }
        }

        private Item.DirectionEnum direction = Item.DirectionEnum.Straight;
        public Item.DirectionEnum Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary>
        /// Declared with new, so it hides Sprite.Update: a call through a Sprite-typed reference
        /// runs the base version, which neither moves nor scales.
        /// </summary>
        public new void Update(GameTime gameTime)
        {
            // calculate new timestamp (seconds since the item started moving)
            seconds += (float)gameTime.ElapsedGameTime.TotalSeconds;

            switch (direction)
            {
                // Motion in a straigt line
                case Item.DirectionEnum.Straight:
                    // Y = initialPosition + initialSpeed·t + acceleration·t², for example 100 +
                    // 50·2 + 10·2·2 = 240 at t = 2 s; X is unchanged.
                    Position = new Vector2(
                        this.Position.X,
                        this.initialPosition + (this.initialSpeed * seconds) + (this.acceleration * seconds * seconds));
                    break;

                // Motion to the left
                case Item.DirectionEnum.Left:
                    // Moves 2 units per call regardless of elapsed time, so sideways speed depends
                    // on the frame rate; Y stays fixed.
                    Position = new Vector2(
                        this.Position.X - 2,
                        this.Position.Y);
                    break;

                // Motion to the right
                case Item.DirectionEnum.Right:
                    Position = new Vector2(
                        this.Position.X + 2,
                        this.Position.Y);
                    break;
            }            
                
            // Scaling the item 
            Scale = new Vector2((initialScale + increaseRate * (this.Position.Y - initialPosition)), (initialScale + increaseRate * (Position.Y - initialPosition)));
            // The scale set just above grows linearly with the distance travelled. For example,
            // initialScale 0.5, increaseRate 0.001, Y 240 and initialPosition 100 give 0.64 on
            // both axes.
            SpriteAnimation.Scale = Scale;
            SpriteAnimation.Position = Position;                        
                        
            SpriteAnimation.Update(gameTime);            
        }

    }
}
