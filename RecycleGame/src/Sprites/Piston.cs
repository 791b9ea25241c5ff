/*
 * Models a piston that pushes items off the belt: a body sprite, plus a bar that slides out while
 * Push is set and returns to OriginalBarPosition once Push is cleared. The piston also carries the
 * item type it accepts, its bound gesture and input action, the owning player and a sound, all for
 * other code to read. Push is never cleared here; GameLogic.RecycleItem clears it when the bar
 * hits an item, so until then the bar keeps travelling.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using RecycleGame.Gestures;
using GameStateManagement;
using RecycleGame.Gestures.Segments;

namespace RecycleGame.Sprites
{
    class Piston
    {
        /// <summary>
        /// Orientation fixes the travel direction: a Left piston extends toward +X and a Right
        /// piston toward -X.
        /// </summary>
        public enum PusherOrientation { Right, Left }
        private String type;
        private GestureType gesture;
        private InputAction input;
        private PlayerIndex player;
        private PusherOrientation orientation;
        private Sprite body;
        private Sprite bar;
        private bool push;
        /// <summary>
        /// Speed of the bar in units per second, used both when extending and when retracting.
        /// </summary>
        private float barSpeed;
        private SoundEffectInstance sound;
        /// <summary>
        /// Resting X of the bar; retraction stops exactly here.
        /// </summary>
        private float originalBarPosition;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public GestureType Gesture
        {
            get { return gesture; }
            set { gesture = value; }
        }

        public InputAction Input
        {
            get { return input; }
            set { input = value; }
        }

        public PlayerIndex Player
        {
            get { return player; }
            set { player = value; }
        }

        public PusherOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        public Sprite Body
        {
            get { return body; }
            set { body = value; }
        }
        
        public Sprite Bar
        {
            get { return bar; }
            set { bar = value; }
        }

        public bool Push
        {
            get { return push; }
            set { push = value; }
        }

        public float BarSpeed
        {
            get { return barSpeed; }
            set { barSpeed = value; }
        }

        public SoundEffectInstance Sound
        {
            get { return sound; }
            set { sound = value; }
        }

        public float OriginalBarPosition
        {
            get { return originalBarPosition; }
            set { originalBarPosition = value; }
        }
        
        public Piston()
        {
            this.body = new Sprite();
            this.bar = new Sprite();
            this.push = false;
        }

        public void Update(GameTime gameTime)
        {
            this.body.Update(gameTime);
            // Movement is scaled by elapsed seconds, so bar speed does not depend on frame rate.
            // Example: BarSpeed 300 at 1/60 s per frame moves the bar 5 units.
            if (this.push)
            {
                if (orientation == PusherOrientation.Left)
                    this.bar.Position = new Vector2(this.bar.Position.X + barSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds, this.bar.Position.Y);
                else
                    this.bar.Position = new Vector2(this.bar.Position.X - barSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds, this.bar.Position.Y);
            }
            else if (this.bar.Position.X != originalBarPosition)
            {
                if (orientation == PusherOrientation.Left)
                {
                    this.bar.Position = new Vector2(this.bar.Position.X - barSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds, this.bar.Position.Y);
                    // Without this clamp the bar would keep moving past its rest position, because
                    // the != test above would stay true.
                    if (this.bar.Position.X < originalBarPosition)
                        this.bar.Position = new Vector2(originalBarPosition, this.bar.Position.Y);
                }
                else
                {
                    this.bar.Position = new Vector2(this.bar.Position.X + barSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds, this.bar.Position.Y);
                    if (this.bar.Position.X > originalBarPosition)
                        this.bar.Position = new Vector2(originalBarPosition, this.bar.Position.Y);
                }
            }
            this.bar.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The bar is drawn before the body, so the body is painted over the bar wherever they
            // overlap.
            this.bar.Draw(spriteBatch);
            this.body.Draw(spriteBatch);
        }
    }
}
