/*
 * Creates the items that move along a conveyor band and removes them once they leave it. The
 * constructor stores the caller's list and seeds it with one pushable item through
 * InitializeItems. That call also derives the speed, acceleration and scale values from the band
 * size and the difficulty's target time. AddItem copies those fields into each new item, so it
 * depends on construction having run first. DecreaseSpeed and IncreaseSpeed recompute the same
 * values and push them into every live item. Update moves the items, charges a credit and a
 * failure for any non-bonus item that leaves the band still going straight, and counts down the
 * double-points window opened by StartDoublePoints.
 */
using System;
using System.Collections.Generic;
using RecycleGame.Sprites;
using RecycleGame.Configuration;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace RecycleGame
{
    class ItemsController
    {
        #region Fields
        //Difficulty
        private Difficulty difficulty;

        //Movement
        private float finalSpeed;
        /// <summary>
        /// A third of finalSpeed; copied into every item created afterwards and into live items by
        /// the speed methods.
        /// </summary>
        private float initialSpeed;
        private float acceleration;
        /// <summary>
        /// Y of the band's top edge where the first item was placed; reused as the start position
        /// of every later item.
        /// </summary>
        private float initialPosition;

        //Scale
        private float initialScale;
        private float finalScale;
        /// <summary>
        /// Scale growth per unit of Y travelled, sized so an item grows from initialScale to
        /// finalScale across one scaled band height.
        /// </summary>
        private float increaseRate;
        /// <summary>
        /// Length in seconds of the double-points window, compared against doublePointsTimer in
        /// Update.
        /// </summary>
        private float doublePointsOver = 15f;

        //Conveyor
        private Conveyor conveyor;

        //Items
        private List<Item> items;

        //Game variables
        private GameVariables gameVariables;

        //Game configuration
        private GameConfiguration gameConfiguration;

        //Content
        private ContentManager content;

        //Double Points
        private bool doublePoints;
        /// <summary>
        /// Seconds since StartDoublePoints; only advanced while doublePoints is true.
        /// </summary>
        private float doublePointsTimer;
        #endregion

        #region Properties
        /// <summary>
        /// Returns the same list object the constructor received, so additions and removals made
        /// here are seen by every other holder of that list.
        /// </summary>
        public List<Item> Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Set only by StartDoublePoints and cleared by Update once the window has elapsed.
        /// </summary>
        public bool DoublePoints
        {
            get { return doublePoints; }
        }
        #endregion

        #region Methods
        public ItemsController(ContentManager content, Conveyor conveyor, List<Item> items, Difficulty difficulty)
        {
            this.content = content;
            this.gameVariables = GameVariables.Instance;
            // Must be resolved before InitializeItems, which looks up sound asset names in it.
            this.gameConfiguration = gameVariables.Configuration[gameVariables.Language];

            this.conveyor = conveyor;
            this.items = items;
            this.difficulty = difficulty;
            this.doublePointsTimer = 0;
            this.doublePoints = false;

            // Runs last because it reads conveyor, difficulty and gameConfiguration and fills the
            // movement fields that AddItem later copies.
            InitializeItems();
        }

        private void InitializeItems()
        {
            Item item = new PushableItem(content, difficulty);
            item.SpriteAnimation = new Animation();
            // Centred horizontally on the band and placed on its top edge: band centre Y minus
            // half the scaled band height.
            item.Position = new Vector2(conveyor.Band.Position.X, conveyor.Band.Position.Y - (conveyor.Band.Texture.Height / 2 * conveyor.Band.Scale.Y));
            // Both axes get the same factor; for a 200-pixel item texture on a band 500 units tall
            // after scaling, 0.1 × 200 / 500 = 0.04.
            item.Scale = new Vector2(0.1f * item.Texture.Height / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y), 0.1f * item.Texture.Height / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y));
            item.SpriteAnimation.Initialize(item.Texture, Vector2.Zero, item.Texture.Width, item.Texture.Height, 1, 100, Color.White, item.Scale, true);
            item.Initialize(item.SpriteAnimation, item.Position);

            // The band's scaled height divided by the target time, e.g. 500 / 5 = 100 units per
            // second, which initialSpeed then cuts to about 33.3.
            finalSpeed = conveyor.Band.Texture.Height * conveyor.Band.Scale.Y / difficulty.TargetTime;
            initialSpeed = finalSpeed / 3.0f;
            // Chosen so speed climbs from initialSpeed to finalSpeed in TargetTime seconds: with
            // the numbers above, (100 − 33.3) / 5 ≈ 13.3.
            acceleration = (finalSpeed - initialSpeed) / difficulty.TargetTime;
            initialPosition = item.Position.Y;
            // Scale is measured against a 500-unit band: a 500 band gives startScale 1, items
            // range from 0.12 to 0.32, and increaseRate = 0.2 / 500 = 0.0004 per unit of Y.
            float startScale = (conveyor.Band.Texture.Height) * conveyor.Band.Scale.Y / 500;
            this.finalScale = 0.32f * startScale;
            this.initialScale = 0.12f * startScale;
            increaseRate = (finalScale - initialScale) / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y);


            item.Acceleration = acceleration;
            item.InitialPosition = initialPosition;
            item.InitialSpeed = initialSpeed;
            item.InitialScalePosition = item.Position.Y;
            item.InitialScale = initialScale;
            item.IncreaseRate = increaseRate;


            // Each item gets its own SoundEffectInstance, with its volume fixed from the current
            // sound effects setting at creation.
            SoundEffect rightSound = content.Load<SoundEffect>(gameConfiguration.Sounds["RightSound"]);
            ((PushableItem)item).RightSound = rightSound.CreateInstance();
            ((PushableItem)item).RightSound.Volume = gameVariables.SoundEffectsVolume;

            SoundEffect wrongSound = content.Load<SoundEffect>(gameConfiguration.Sounds["WrongSound"]);
            ((PushableItem)item).WrongSound = wrongSound.CreateInstance();
            ((PushableItem)item).WrongSound.Volume = gameVariables.SoundEffectsVolume;

            items.Add(item);
        }

        public void AddItem()
        {
            GameVariables gameVariables = GameVariables.Instance;
            // Next(1, 101) yields 1 to 100, so the 1–10 branch makes roughly one item in ten a
            // bonus item.
            int randomItem = gameVariables.RandomGenerator.Next(1, 101);

            if (randomItem > 0 && randomItem <= 10)
            {
                BonusItem item = new BonusItem(content);
                item.SpriteAnimation = new Animation();
                item.Position = new Vector2(conveyor.Band.Position.X, conveyor.Band.Position.Y - (conveyor.Band.Texture.Height / 2 * conveyor.Band.Scale.Y));
                item.Scale = new Vector2(0.1f * item.Texture.Height / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y), 0.1f * item.Texture.Height / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y));
                item.SpriteAnimation.Initialize(item.Texture, Vector2.Zero, item.Texture.Width, item.Texture.Height, 1, 100, Color.White, item.Scale, true);

                item.Acceleration = acceleration;
                item.InitialPosition = initialPosition;
                item.InitialSpeed = initialSpeed;
                item.InitialScale = initialScale;
                item.IncreaseRate = increaseRate;
                item.InitialScalePosition = initialPosition;


                SoundEffect bonusSound = content.Load<SoundEffect>(gameConfiguration.Sounds["Bonus"]);
                item.Sound = bonusSound.CreateInstance();
                item.Sound.Volume = gameVariables.SoundEffectsVolume;


                items.Add(item);
            }
            else
            {
                Item item = new PushableItem(content, difficulty);
                item.SpriteAnimation = new Animation();
                item.Position = new Vector2(conveyor.Band.Position.X, conveyor.Band.Position.Y - (conveyor.Band.Texture.Height / 2 * conveyor.Band.Scale.Y));
                item.Scale = new Vector2(0.1f * item.Texture.Height / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y), 0.1f * item.Texture.Height / (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y));
                item.SpriteAnimation.Initialize(item.Texture, Vector2.Zero, item.Texture.Width, item.Texture.Height, 1, 100, Color.White, item.Scale, true);


                item.Acceleration = acceleration;
                item.InitialPosition = initialPosition;
                item.InitialSpeed = initialSpeed;
                item.InitialScale = initialScale;
                item.IncreaseRate = increaseRate;

                SoundEffect rightSound = content.Load<SoundEffect>(gameConfiguration.Sounds["RightSound"]);
                ((PushableItem)item).RightSound = rightSound.CreateInstance();
                ((PushableItem)item).RightSound.Volume = gameVariables.SoundEffectsVolume;

                SoundEffect wrongSound = content.Load<SoundEffect>(gameConfiguration.Sounds["WrongSound"]);
                ((PushableItem)item).WrongSound = wrongSound.CreateInstance();
                ((PushableItem)item).WrongSound.Volume = gameVariables.SoundEffectsVolume;

                items.Add(item);
            }
        }

        /// <summary>
        /// Decrease item speed
        /// </summary>
        public void DecreaseSpeed()
        {

            // Band size and difficulty.TargetTime are the only inputs, so this only changes motion
            // if TargetTime has changed since the values were last derived.
            finalSpeed = conveyor.Band.Texture.Height * conveyor.Band.Scale.Y / difficulty.TargetTime;
            initialSpeed = finalSpeed / 3.0f;
            acceleration = (finalSpeed - initialSpeed) / difficulty.TargetTime;
            foreach (Item item in items)
            {
                item.InitialSpeed = initialSpeed;
                item.Acceleration = acceleration;
                // Seconds becomes the positive root t of a·t² + v0·t + (InitialPosition − Y) = 0,
                // the time a path starting at InitialPosition with the new speed and acceleration
                // takes to reach the item's current Y; the cast applies to the numerator before
                // dividing by 2a.
                item.Seconds = (float)((-item.InitialSpeed + Math.Sqrt((initialSpeed * initialSpeed) - 4 * item.Acceleration * (item.InitialPosition - item.Position.Y)))) / (2 * item.Acceleration);
            }
        }

        /// <summary>
        /// Increase item speed
        /// </summary>
        public void IncreaseSpeed()
        {
            finalSpeed = conveyor.Band.Texture.Height * conveyor.Band.Scale.Y / difficulty.TargetTime;
            initialSpeed = finalSpeed / 3.0f;
            acceleration = (finalSpeed - initialSpeed) / difficulty.TargetTime;
            foreach (Item item in items)
            {
                item.InitialSpeed = initialSpeed;
                item.Acceleration = acceleration;
                item.Seconds = (float)((-item.InitialSpeed + Math.Sqrt((initialSpeed * initialSpeed) - 4 * item.Acceleration * (item.InitialPosition - item.Position.Y)))) / (2 * item.Acceleration);
            }
        }
        /// <summary>
        /// Updates items
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="playerIndex"></param>
        public void Update(GameTime gameTime, int playerIndex)
        {

            // The window closes on the first frame where the accumulated time reaches 15 seconds;
            // only StartDoublePoints resets the timer.
            if (doublePoints)
            {//Double points activated
                doublePointsTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (doublePointsTimer >= doublePointsOver) doublePoints = false;
            }

            // Items are removed inside the loop; each removal decrements i so the element that
            // slides into slot i is visited next.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Update(gameTime);


                // If items reach the end screen
                if (items[i].Position.Y > conveyor.Band.Position.Y + conveyor.Band.Texture.Height * conveyor.Band.Scale.Y / 2)
                {

                    // Only non-bonus items still moving Straight cost the player one credit and
                    // add one Fail; GetType().Equals matches BonusItem exactly, not subclasses.
                    if (!items[i].GetType().Equals(typeof(BonusItem)) && items[i].Direction == Item.DirectionEnum.Straight)
                    {
                        gameVariables.Players[playerIndex].Credits -= 1;
                        gameVariables.Players[playerIndex].Statistics["Fail"] += 1;
                    }
                    items.Remove(items[i--]);

                }else if (items[i].Position.X > (conveyor.Band.Position.X + conveyor.Band.Texture.Width / conveyor.Band.SpriteAnimation.FrameCount * conveyor.Band.Scale.X / 2))
                {
                    if (!items[i].GetType().Equals(typeof(BonusItem)) && items[i].Direction == Item.DirectionEnum.Straight)
                    {
                        gameVariables.Players[playerIndex].Credits -= 1;
                        gameVariables.Players[playerIndex].Statistics["Fail"] += 1;
                    }
                    items.Remove(items[i--]);
                }
                else if (items[i].Position.X < (conveyor.Band.Position.X - conveyor.Band.Texture.Width / conveyor.Band.SpriteAnimation.FrameCount * conveyor.Band.Scale.X / 2))
                {
                    if (!items[i].GetType().Equals(typeof(BonusItem)) && items[i].Direction == Item.DirectionEnum.Straight)
                    {
                        gameVariables.Players[playerIndex].Credits -= 1;
                        gameVariables.Players[playerIndex].Statistics["Fail"] += 1;
                    }
                    items.Remove(items[i--]);
                }
            }
        }

        /// <summary>
        /// Restarts the 15-second window from zero, so calling it while the window is already open
        /// extends it instead of stacking.
        /// </summary>
        internal void StartDoublePoints()
        {
            doublePointsTimer = 0f;
            doublePoints = true;
        }
        #endregion
    }
}
