/*
 * Builds and runs the set of pushers that flank a conveyor band: it creates a configured number of
 * pistons and gives each a sound, textures, a gesture, keyboard and gamepad input, a scale and a
 * screen position, then updates and draws them each frame. Initialize must run its setup steps in
 * a fixed order, because later steps read the textures, scales and positions that earlier ones
 * write. During play, Push marks the first piston whose gesture or input matched, and Update
 * clears that flag once the bar reaches Band.Position.X. SwapControls mirrors every piston's
 * controls, and ten seconds later Update restores the layout last chosen by SetPistonsControllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RecycleGame.Configuration;
using RecycleGame.Gestures;
using RecycleGame.Sprites;

namespace RecycleGame
{
    /// <summary>
    /// Every per-count layout here (textures, scales, positions, controls) is written out by hand
    /// for one to six pistons, indexed by list position, so slot i means the same piston in every
    /// method until Randomize reshuffles the kinds among slots.
    /// </summary>
    class PistonsController
    {

        #region Properties

        /// <summary>
        /// The constructor keeps the caller's list reference, SetPistons appends to it and
        /// Randomize refills it with Clear and AddRange, so anyone else holding this list sees each
        /// of those changes.
        /// </summary>
        private List<Piston> pistons;

        /// <summary>
        /// Replacing the list through the setter bypasses setup; the other methods index from 0 up
        /// to pistonsCounter - 1, so a replacement needs at least that many configured entries.
        /// </summary>
        public List<Piston> Pistons
        {
            get { return pistons; }
            set { pistons = value; }
        }

        /// <summary>
        /// Configuration for the current language, read once in the constructor; it supplies the
        /// piston count, the sound asset name and one dictionary per piston index holding texture
        /// asset names and a Type string.
        /// </summary>
        private GameConfiguration gameConfiguration;
        private GameVariables gameVariables;
        /// <summary>
        /// Taken from NumberPistons; every switch in this class handles only the values 1 to 6.
        /// </summary>
        private int pistonsCounter;
        /// <summary>
        /// Read only by Update; the setup methods use the conveyor passed to them rather than this
        /// field.
        /// </summary>
        private Conveyor conveyor;
        private ContentManager content;
        /// <summary>
        /// Last mode given to SetPistonsControllers, kept so the timed restore in Update rebuilds
        /// the same keyboard family; 1 selects numeric keypad keys and any other value selects
        /// letter keys. It is 0 until Initialize runs.
        /// </summary>
        private int mode;

        /// <summary>
        /// Seconds elapsed since SwapControls, counted up by Update and then held at exactly 10 so
        /// counting stops. It starts at 0, so the first ten seconds after construction also count
        /// and end in one SetPistonsControllers(mode) call.
        /// </summary>
        private float controlSwap;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates no pistons itself; Initialize does. For the index-based switches to address the
        /// pistons created in SetPistons, the pushers list should be empty when passed in.
        /// </summary>
        public PistonsController(ContentManager content, Conveyor conveyor, List<Piston> pushers)
        {
            gameVariables = GameVariables.Instance;
            // Configuration is a per-language table, so the piston count and asset names depend on
            // the language selected when this controller is built.
            gameConfiguration = gameVariables.Configuration[gameVariables.Language];
            pistonsCounter = gameConfiguration.NumberPistons;
            this.content = content;
            this.conveyor = conveyor;
            pistons = pushers;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// The order is required: SetPistons fills the list every later step indexes; textures must
        /// exist before scales, which divide by texture height; scales must precede positions,
        /// whose bar offsets use Bar.Scale, and animations, which capture the current scale.
        /// Controls go last with mode 1 (keypad keys). Player is not assigned here; SetPlayers does
        /// that.
        /// </summary>
        public void Initialize(Conveyor conveyor)
        {
            SetPistons(conveyor);
            SetPistonsTextures(conveyor);
            SetPistonsScales(conveyor);
            SetPistonsPositions(conveyor);
            SetPistonsAnimation(conveyor);
            SetPistonsControllers(1);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends pistonsCounter new pistons, each with its own SoundEffectInstance made from the
        /// "Piston" sound, so one piston's sound can be stopped or played without touching the
        /// others. Volume is copied from SoundEffectsVolume at this moment only.
        /// </summary>
        public void SetPistons(Conveyor conveyor)
        {
            for (int i = 0; i < pistonsCounter; i++)
            {
                Piston piston = new Piston();
                // Load is called on each pass with the same asset name; ContentManager hands back
                // its cached asset for a repeated name, so what multiplies is the instances, not
                // the loaded effect.
                SoundEffect sound = content.Load<SoundEffect>(gameConfiguration.Sounds["Piston"]);
                piston.Sound = sound.CreateInstance();
                piston.Sound.Volume = gameVariables.SoundEffectsVolume;
                pistons.Add(piston);
            }
        }

        /// <summary>
        /// Each piston reads the configuration entry with its own index for textures and Type,
        /// choosing the Left or Right texture names to match the Orientation it is given.
        /// Orientations alternate and the last piston is always Left; Left pistons get right-swipe
        /// gestures and Right pistons left-swipe ones, and from three pistons on the first uses a
        /// High gesture and the last a Low one. Counts outside 1 to 6 match no case.
        /// </summary>
        public void SetPistonsTextures(Conveyor conveyor)
        {
            switch (pistonsCounter)
            {
                // With one piston it is a single Left pusher driven by a plain right swipe.
                case 1:
                    pistons[0].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBodyLeft"]);
                    pistons[0].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBarLeft"]);
                    pistons[0].Gesture = GestureType.SwipeRight;
                    pistons[0].Type = gameConfiguration.Pistons[0]["Type"];
                    pistons[0].Orientation = Piston.PusherOrientation.Left;
                    break;
                case 2:
                    pistons[0].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBodyRight"]);
                    pistons[0].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBarRight"]);
                    pistons[0].Gesture = GestureType.SwipeLeft;
                    pistons[0].Type = gameConfiguration.Pistons[0]["Type"];
                    pistons[0].Orientation = Piston.PusherOrientation.Right;
                    pistons[1].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBodyLeft"]);
                    pistons[1].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBarLeft"]);
                    pistons[1].Gesture = GestureType.SwipeRight;
                    pistons[1].Type = gameConfiguration.Pistons[1]["Type"];
                    pistons[1].Orientation = Piston.PusherOrientation.Left;
                    break;
                // With three pistons the orientations run Left, Right, Left and the gestures High,
                // plain and Low, so each vertical level of swipe drives one piston.
                case 3:
                    pistons[0].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBodyLeft"]);
                    pistons[0].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBarLeft"]);
                    pistons[0].Gesture = GestureType.HighSwipeRight;
                    pistons[0].Type = gameConfiguration.Pistons[0]["Type"];
                    pistons[0].Orientation = Piston.PusherOrientation.Left;
                    pistons[1].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBodyRight"]);
                    pistons[1].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBarRight"]);
                    pistons[1].Gesture = GestureType.SwipeLeft;
                    pistons[1].Type = gameConfiguration.Pistons[1]["Type"];
                    pistons[1].Orientation = Piston.PusherOrientation.Right;
                    pistons[2].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBodyLeft"]);
                    pistons[2].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBarLeft"]);
                    pistons[2].Gesture = GestureType.LowSwipeRight;
                    pistons[2].Type = gameConfiguration.Pistons[2]["Type"];
                    pistons[2].Orientation = Piston.PusherOrientation.Left;
                    break;
                case 4:
                    pistons[0].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBodyRight"]);
                    pistons[0].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBarRight"]);
                    pistons[0].Gesture = GestureType.HighSwipeLeft;
                    pistons[0].Type = gameConfiguration.Pistons[0]["Type"];
                    pistons[0].Orientation = Piston.PusherOrientation.Right;
                    pistons[1].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBodyLeft"]);
                    pistons[1].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBarLeft"]);
                    pistons[1].Gesture = GestureType.SwipeRight;
                    pistons[1].Type = gameConfiguration.Pistons[1]["Type"];
                    pistons[1].Orientation = Piston.PusherOrientation.Left;
                    pistons[2].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBodyRight"]);
                    pistons[2].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBarRight"]);
                    pistons[2].Gesture = GestureType.SwipeLeft;
                    pistons[2].Type = gameConfiguration.Pistons[2]["Type"];
                    pistons[2].Orientation = Piston.PusherOrientation.Right;
                    pistons[3].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[3]["TextureNameBodyLeft"]);
                    pistons[3].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[3]["TextureNameBarLeft"]);
                    pistons[3].Gesture = GestureType.LowSwipeRight;
                    pistons[3].Type = gameConfiguration.Pistons[3]["Type"];
                    pistons[3].Orientation = Piston.PusherOrientation.Left;
                    break;
                case 5:
                    pistons[0].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBodyLeft"]);
                    pistons[0].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBarLeft"]);
                    pistons[0].Gesture = GestureType.HighSwipeRight;
                    pistons[0].Type = gameConfiguration.Pistons[0]["Type"];
                    pistons[0].Orientation = Piston.PusherOrientation.Left;
                    pistons[1].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBodyRight"]);
                    pistons[1].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBarRight"]);
                    pistons[1].Gesture = GestureType.HighSwipeLeft;
                    pistons[1].Type = gameConfiguration.Pistons[1]["Type"];
                    pistons[1].Orientation = Piston.PusherOrientation.Right;
                    pistons[2].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBodyLeft"]);
                    pistons[2].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBarLeft"]);
                    pistons[2].Gesture = GestureType.SwipeRight;
                    pistons[2].Type = gameConfiguration.Pistons[2]["Type"];
                    pistons[2].Orientation = Piston.PusherOrientation.Left;
                    pistons[3].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[3]["TextureNameBodyRight"]);
                    pistons[3].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[3]["TextureNameBarRight"]);
                    pistons[3].Gesture = GestureType.SwipeLeft;
                    pistons[3].Type = gameConfiguration.Pistons[3]["Type"];
                    pistons[3].Orientation = Piston.PusherOrientation.Right;
                    pistons[4].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[4]["TextureNameBodyLeft"]);
                    pistons[4].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[4]["TextureNameBarLeft"]);
                    pistons[4].Gesture = GestureType.LowSwipeRight;
                    pistons[4].Type = gameConfiguration.Pistons[4]["Type"];
                    pistons[4].Orientation = Piston.PusherOrientation.Left;
                    break;
                case 6:
                    pistons[0].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBodyRight"]);
                    pistons[0].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[0]["TextureNameBarRight"]);
                    pistons[0].Gesture = GestureType.HighSwipeLeft;
                    pistons[0].Type = gameConfiguration.Pistons[0]["Type"];
                    pistons[0].Orientation = Piston.PusherOrientation.Right;
                    pistons[1].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBodyLeft"]);
                    pistons[1].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[1]["TextureNameBarLeft"]);
                    pistons[1].Gesture = GestureType.HighSwipeRight;
                    pistons[1].Type = gameConfiguration.Pistons[1]["Type"];
                    pistons[1].Orientation = Piston.PusherOrientation.Left;
                    pistons[2].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBodyRight"]);
                    pistons[2].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[2]["TextureNameBarRight"]);
                    pistons[2].Gesture = GestureType.SwipeLeft;
                    pistons[2].Type = gameConfiguration.Pistons[2]["Type"];
                    pistons[2].Orientation = Piston.PusherOrientation.Right;
                    pistons[3].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[3]["TextureNameBodyLeft"]);
                    pistons[3].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[3]["TextureNameBarLeft"]);
                    pistons[3].Gesture = GestureType.SwipeRight;
                    pistons[3].Type = gameConfiguration.Pistons[3]["Type"];
                    pistons[3].Orientation = Piston.PusherOrientation.Left;
                    pistons[4].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[4]["TextureNameBodyRight"]);
                    pistons[4].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[4]["TextureNameBarRight"]);
                    pistons[4].Gesture = GestureType.LowSwipeLeft;
                    pistons[4].Type = gameConfiguration.Pistons[4]["Type"];
                    pistons[4].Orientation = Piston.PusherOrientation.Right;
                    pistons[5].Body.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[5]["TextureNameBodyLeft"]);
                    pistons[5].Bar.Texture = content.Load<Texture2D>(gameConfiguration.Pistons[5]["TextureNameBarLeft"]);
                    pistons[5].Gesture = GestureType.LowSwipeRight;
                    pistons[5].Type = gameConfiguration.Pistons[5]["Type"];
                    pistons[5].Orientation = Piston.PusherOrientation.Left;
                    break;
            }
        }

        /// <summary>
        /// Assigns a gesture and an InputAction by index. Each gesture is always paired with the
        /// same gamepad button and key position: HighSwipeRight with LeftTrigger and NumPad7 or Q,
        /// HighSwipeLeft with RightTrigger and NumPad9 or E, SwipeRight with X and NumPad4 or A,
        /// SwipeLeft with Y and NumPad6 or D, LowSwipeRight with A and NumPad1 or Z, LowSwipeLeft
        /// with B and NumPad3 or C. The gestures repeat those SetPistonsTextures gives for the same
        /// count, so calling this again undoes SwapControls.
        /// </summary>
        public void SetPistonsControllers(int mode)
        {
            // Stored before the switch so that Update's timed restore rebuilds exactly the layout
            // chosen here.
            this.mode = mode;
            // Only the keyboard keys differ between the two branches; the gamepad buttons are the
            // same in both.
            if (mode == 1)
            {
                switch (pistonsCounter)
                {
                    case 1:
                        pistons[0].Gesture = GestureType.SwipeRight;
                        pistons[0].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.NumPad4 }, true);
                        break;
                    case 2:
                        pistons[0].Gesture = GestureType.SwipeLeft;
                        pistons[0].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.NumPad6 }, true);
                        pistons[1].Gesture = GestureType.SwipeRight;
                        pistons[1].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.NumPad4 }, true);
                        break;
                    case 3:
                        pistons[0].Gesture = GestureType.HighSwipeRight;
                        pistons[0].Input = new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.NumPad7 }, true);
                        pistons[1].Gesture = GestureType.SwipeLeft;
                        pistons[1].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.NumPad6 }, true);
                        pistons[2].Gesture = GestureType.LowSwipeRight;
                        pistons[2].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.NumPad1 }, true);
                        break;
                    case 4:
                        pistons[0].Gesture = GestureType.HighSwipeLeft;
                        pistons[0].Input = new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.NumPad9 }, true);
                        pistons[1].Gesture = GestureType.SwipeRight;
                        pistons[1].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.NumPad4 }, true);
                        pistons[2].Gesture = GestureType.SwipeLeft;
                        pistons[2].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.NumPad6 }, true);
                        pistons[3].Gesture = GestureType.LowSwipeRight;
                        pistons[3].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.NumPad1 }, true);
                        break;
                    case 5:
                        pistons[0].Gesture = GestureType.HighSwipeRight;
                        pistons[0].Input = new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.NumPad7 }, true);
                        pistons[1].Gesture = GestureType.HighSwipeLeft;
                        pistons[1].Input = new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.NumPad9 }, true);
                        pistons[2].Gesture = GestureType.SwipeRight;
                        pistons[2].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.NumPad4 }, true);
                        pistons[3].Gesture = GestureType.SwipeLeft;
                        pistons[3].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.NumPad6 }, true);
                        pistons[4].Gesture = GestureType.LowSwipeRight;
                        pistons[4].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.NumPad1 }, true);
                        break;
                    case 6:
                        pistons[0].Gesture = GestureType.HighSwipeLeft;
                        pistons[0].Input = new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.NumPad9 }, true);
                        pistons[1].Gesture = GestureType.HighSwipeRight;
                        pistons[1].Input = new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.NumPad7 }, true);
                        pistons[2].Gesture = GestureType.SwipeLeft;
                        pistons[2].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.NumPad6 }, true);
                        pistons[3].Gesture = GestureType.SwipeRight;
                        pistons[3].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.NumPad4 }, true);
                        pistons[4].Gesture = GestureType.LowSwipeLeft;
                        pistons[4].Input = new InputAction(new[] { Buttons.B }, new[] { Keys.NumPad3 }, true);
                        pistons[5].Gesture = GestureType.LowSwipeRight;
                        pistons[5].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.NumPad1 }, true);
                        break;
                }
            }
            else
            {
                // On a QWERTY layout, Q, E, A, D, Z and C sit in the same relative corners and
                // sides as keypad 7, 9, 4, 6, 1 and 3, so both families keep one spatial pattern.
                switch (pistonsCounter)
                {
                    case 1:
                        pistons[0].Gesture = GestureType.SwipeRight;
                        pistons[0].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.A }, true);
                        break;
                    case 2:
                        pistons[0].Gesture = GestureType.SwipeLeft;
                        pistons[0].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.D }, true);
                        pistons[1].Gesture = GestureType.SwipeRight;
                        pistons[1].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.A }, true);
                        break;
                    case 3:
                        pistons[0].Gesture = GestureType.HighSwipeRight;
                        pistons[0].Input = new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.Q }, true);
                        pistons[1].Gesture = GestureType.SwipeLeft;
                        pistons[1].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.D }, true);
                        pistons[2].Gesture = GestureType.LowSwipeRight;
                        pistons[2].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.Z }, true);
                        break;
                    case 4:
                        pistons[0].Gesture = GestureType.HighSwipeLeft;
                        pistons[0].Input = new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.E }, true);
                        pistons[1].Gesture = GestureType.SwipeRight;
                        pistons[1].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.A }, true);
                        pistons[2].Gesture = GestureType.SwipeLeft;
                        pistons[2].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.D }, true);
                        pistons[3].Gesture = GestureType.LowSwipeRight;
                        pistons[3].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.Z }, true);
                        break;
                    case 5:
                        pistons[0].Gesture = GestureType.HighSwipeRight;
                        pistons[0].Input = new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.Q }, true);
                        pistons[1].Gesture = GestureType.HighSwipeLeft;
                        pistons[1].Input = new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.E }, true);
                        pistons[2].Gesture = GestureType.SwipeRight;
                        pistons[2].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.A }, true);
                        pistons[3].Gesture = GestureType.SwipeLeft;
                        pistons[3].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.D }, true);
                        pistons[4].Gesture = GestureType.LowSwipeRight;
                        pistons[4].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.Z }, true);
                        break;
                    case 6:
                        pistons[0].Gesture = GestureType.HighSwipeLeft;
                        pistons[0].Input = new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.E }, true);
                        pistons[1].Gesture = GestureType.HighSwipeRight;
                        pistons[1].Input = new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.Q }, true);
                        pistons[2].Gesture = GestureType.SwipeLeft;
                        pistons[2].Input = new InputAction(new[] { Buttons.Y }, new[] { Keys.D }, true);
                        pistons[3].Gesture = GestureType.SwipeRight;
                        pistons[3].Input = new InputAction(new[] { Buttons.X }, new[] { Keys.A }, true);
                        pistons[4].Gesture = GestureType.LowSwipeLeft;
                        pistons[4].Input = new InputAction(new[] { Buttons.B }, new[] { Keys.C }, true);
                        pistons[5].Gesture = GestureType.LowSwipeRight;
                        pistons[5].Input = new InputAction(new[] { Buttons.A }, new[] { Keys.Z }, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds fresh Animation objects for bar and body from each sprite's full texture width
        /// and height and its current Scale. Because the scale is captured at this point,
        /// ModifyScale and Randomize also write SpriteAnimation.Scale themselves. The two
        /// Initialize calls differ only in the final boolean, true for the bar.
        /// </summary>
        public void SetPistonsAnimation(Conveyor conveyor)
        {
            for (int i = 0; i < pistonsCounter; i++)
            {
                Animation anim = new Animation();
                anim.Initialize(pistons[i].Bar.Texture, Vector2.Zero, pistons[i].Bar.Texture.Width, pistons[i].Bar.Texture.Height, 1, 0, Color.White, pistons[i].Bar.Scale, true);
                pistons[i].Bar.SpriteAnimation = anim;
                anim = new Animation();
                anim.Initialize(pistons[i].Body.Texture, Vector2.Zero, pistons[i].Body.Texture.Width, pistons[i].Body.Texture.Height, 1, 0, Color.White, pistons[i].Body.Scale, false);
                pistons[i].Body.SpriteAnimation = anim;
            }
        }

        public void SetPistonsScales(Conveyor conveyor)
        {
            // Base factor that would make a body texture as tall as the band as drawn. Example:
            // band texture 200 px tall with Scale.Y 1.5 is 300 px; a body texture 150 px tall
            // gives scale 2, and in case 1 both body and bar then get 0.33333334 × 2 ≈ 0.667. Only
            // pistons[0]'s body height is used, and bars take the same factor as bodies.
            float scale = conveyor.Band.Texture.Height * conveyor.Band.Scale.Y / pistons[0].Body.Texture.Height;

            float barScale = conveyor.Band.Texture.Height * conveyor.Band.Scale.Y / pistons[0].Bar.Texture.Height;

            // Within every case the fraction grows with the index, so later pistons in the list
            // are drawn larger than earlier ones.
            switch (pistonsCounter)
            {
                case 1:
                    pistons[0].Body.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[0].Bar.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    break;
                case 2:
                    pistons[0].Body.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[0].Bar.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[1].Body.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    pistons[1].Bar.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    break;
                case 3:
                    pistons[0].Body.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[0].Bar.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[1].Body.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[1].Bar.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[2].Body.Scale = new Vector2(0.4f * scale, 0.4f * scale);
                    pistons[2].Bar.Scale = new Vector2(0.4f * scale, 0.4f * scale);
                    break;
                case 4:
                    pistons[0].Body.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[0].Bar.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[1].Body.Scale = new Vector2(0.3f * scale, 0.3f * scale);
                    pistons[1].Bar.Scale = new Vector2(0.3f * scale, 0.3f * scale);
                    pistons[2].Body.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    pistons[2].Bar.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    pistons[3].Body.Scale = new Vector2(0.4f * scale, 0.4f * scale);
                    pistons[3].Bar.Scale = new Vector2(0.4f * scale, 0.4f * scale);
                    break;
                case 5:
                    pistons[0].Body.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[0].Bar.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[1].Body.Scale = new Vector2(0.26666668f * scale, 0.26666668f * scale);
                    pistons[1].Bar.Scale = new Vector2(0.26666668f * scale, 0.26666668f * scale);
                    pistons[2].Body.Scale = new Vector2(0.3f * scale, 0.3f * scale);
                    pistons[2].Bar.Scale = new Vector2(0.3f * scale, 0.3f * scale);
                    pistons[3].Body.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[3].Bar.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[4].Body.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    pistons[4].Bar.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    break;
                case 6:
                    pistons[0].Body.Scale = new Vector2(0.2f * scale, 0.2f * scale);
                    pistons[0].Bar.Scale = new Vector2(0.2f * scale, 0.2f * scale);
                    pistons[1].Body.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[1].Bar.Scale = new Vector2(0.23333333f * scale, 0.23333333f * scale);
                    pistons[2].Body.Scale = new Vector2(0.26666668f * scale, 0.26666668f * scale);
                    pistons[2].Bar.Scale = new Vector2(0.26666668f * scale, 0.26666668f * scale);
                    pistons[3].Body.Scale = new Vector2(0.3f * scale, 0.3f * scale);
                    pistons[3].Bar.Scale = new Vector2(0.3f * scale, 0.3f * scale);
                    pistons[4].Body.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[4].Bar.Scale = new Vector2(0.33333334f * scale, 0.33333334f * scale);
                    pistons[5].Body.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    pistons[5].Bar.Scale = new Vector2(0.36666667f * scale, 0.36666667f * scale);
                    break;
            }
        }

        /// <summary>
        /// Places each body at an offset from one of two reference points level with
        /// Band.Position.Y, then offsets its bar toward the band and records the bar's rest X.
        /// Offsets are fractions of the scaled band size, so the layout follows the band's scale.
        /// Example: Band.Position.X 640, texture width 800, Scale.X 1 gives upperRight.X 240 and
        /// upperLeft.X 1040.
        /// </summary>
        public void SetPistonsPositions(Conveyor conveyor)
        {
            Vector2 upperRight = new Vector2();
            // upperRight.X is half the scaled band width below Band.Position.X; in every case each
            // Left-oriented piston is positioned from this point and each Right-oriented one from
            // upperLeft.
            upperRight.X = conveyor.Band.Position.X - (conveyor.Band.Texture.Width * conveyor.Band.Scale.X) / 2;
            upperRight.Y = conveyor.Band.Position.Y;
            
            Vector2 upperLeft = new Vector2();
            upperLeft.X = conveyor.Band.Position.X + (conveyor.Band.Texture.Width * conveyor.Band.Scale.X) / 2;
            upperLeft.Y = conveyor.Band.Position.Y;

            Vector2 bandSize = new Vector2();
            bandSize.X = conveyor.Band.Texture.Width * conveyor.Band.Scale.X;
            bandSize.Y = conveyor.Band.Texture.Height * conveyor.Band.Scale.Y;

            switch (pistonsCounter)
            {
                case 1:
                    // Example from the numbers above: X = 240 − 800 × 0.066666666 ≈ 186.7, and Y
                    // sits a tenth of the band height above Band.Position.Y.
                    pistons[0].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.066666666f, upperRight.Y - bandSize.Y * 0.1f);
                    // Left pistons put the bar a tenth of its scaled width toward larger X from
                    // the body, Right pistons toward smaller X, in both cases one pixel above.
                    // Example: a 300 px bar texture at scale 0.667 is 200 px wide, so the offset
                    // is 20, giving a bar X of about 206.7.
                    pistons[0].Bar.Position = new Vector2(pistons[0].Body.Position.X + (pistons[0].Bar.Texture.Width * pistons[0].Bar.Scale.X) / 10, pistons[0].Body.Position.Y - 1);
                    // Rest position of the bar; Randomize copies it between slots and the loop
                    // below derives BarSpeed from it.
                    pistons[0].OriginalBarPosition = pistons[0].Bar.Position.X;
                    break;
                case 2:
                    pistons[0].Body.Position = new Vector2(upperLeft.X - bandSize.X * 0.04f, upperLeft.Y - bandSize.Y * 0.2f);
                    pistons[0].Bar.Position = new Vector2(pistons[0].Body.Position.X - (pistons[0].Bar.Texture.Width * pistons[0].Bar.Scale.X) / 10, pistons[0].Body.Position.Y - 1);
                    pistons[0].OriginalBarPosition = pistons[0].Bar.Position.X;
                    pistons[1].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.083333334f, upperRight.Y);
                    pistons[1].Bar.Position = new Vector2(pistons[1].Body.Position.X + (pistons[1].Bar.Texture.Width * pistons[1].Bar.Scale.X) / 10, pistons[1].Body.Position.Y - 1);
                    pistons[1].OriginalBarPosition = pistons[1].Bar.Position.X;
                    break;
                case 3:
                    pistons[0].Body.Position = new Vector2(upperRight.X + bandSize.X * 0.16666667f, upperRight.Y - bandSize.Y * (4.0f / 9.0f));
                    pistons[0].Bar.Position = new Vector2(pistons[0].Body.Position.X + (pistons[0].Bar.Texture.Width * pistons[0].Bar.Scale.X) / 10, pistons[0].Body.Position.Y - 1);
                    pistons[0].OriginalBarPosition = pistons[0].Bar.Position.X;
                    pistons[1].Body.Position = new Vector2(upperLeft.X + bandSize.X * 0.05f, upperLeft.Y - bandSize.Y * 0.1f);
                    pistons[1].Bar.Position = new Vector2(pistons[1].Body.Position.X - (pistons[1].Bar.Texture.Width * pistons[1].Bar.Scale.X) / 10, pistons[1].Body.Position.Y - 1);
                    pistons[1].OriginalBarPosition = pistons[1].Bar.Position.X;
                    pistons[2].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.22222222f, upperRight.Y + bandSize.Y * 0.25f);
                    pistons[2].Bar.Position = new Vector2(pistons[2].Body.Position.X + (pistons[2].Bar.Texture.Width * pistons[2].Bar.Scale.X) / 10, pistons[2].Body.Position.Y - 1);
                    pistons[2].OriginalBarPosition = pistons[2].Bar.Position.X;
                    break;
                case 4:
                    pistons[0].Body.Position = new Vector2(upperLeft.X - bandSize.X * (4.0f / 22.0f), upperLeft.Y - bandSize.Y * (4.0f / 9.0f));
                    pistons[0].Bar.Position = new Vector2(pistons[0].Body.Position.X - (pistons[0].Bar.Texture.Width * pistons[0].Bar.Scale.X) / 10, pistons[0].Body.Position.Y - 1);
                    pistons[0].OriginalBarPosition = pistons[0].Bar.Position.X;
                    pistons[1].Body.Position = new Vector2(upperRight.X + bandSize.X * 0.028571429f, upperRight.Y - bandSize.Y * 0.22222222f);
                    pistons[1].Bar.Position  = new Vector2(pistons[1].Body.Position.X + (pistons[1].Bar.Texture.Width * pistons[1].Bar.Scale.X) / 10, pistons[1].Body.Position.Y - 1);
                    pistons[1].OriginalBarPosition = pistons[1].Bar.Position.X;
                    pistons[2].Body.Position = new Vector2(upperLeft.X + bandSize.X * (1.0f / 9.0f), upperLeft.Y + bandSize.Y * 0.0f );
                    pistons[2].Bar.Position = new Vector2(pistons[2].Body.Position.X - (pistons[2].Bar.Texture.Width * pistons[2].Bar.Scale.X) / 10, pistons[2].Body.Position.Y - 1);
                    pistons[2].OriginalBarPosition = pistons[2].Bar.Position.X;
                    pistons[3].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.22222222f, upperRight.Y + bandSize.Y * 0.25f);
                    pistons[3].Bar.Position = new Vector2(pistons[3].Body.Position.X + (pistons[3].Bar.Texture.Width * pistons[3].Bar.Scale.X) / 10, pistons[3].Body.Position.Y - 1);
                    pistons[3].OriginalBarPosition = pistons[3].Bar.Position.X;
                    break;
                case 5:
                    pistons[0].Body.Position = new Vector2(upperRight.X + bandSize.X * 0.16666667f, upperRight.Y - bandSize.Y * 0.444444444f);
                    pistons[0].Bar.Position = new Vector2(pistons[0].Body.Position.X + (pistons[0].Bar.Texture.Width * pistons[0].Bar.Scale.X) / 10, pistons[0].Body.Position.Y - 1);
                    pistons[0].OriginalBarPosition = pistons[0].Bar.Position.X;
                    pistons[1].Body.Position = new Vector2(upperLeft.X - bandSize.X * 0.083333336f, upperLeft.Y - bandSize.Y * 0.28571428f);
                    pistons[1].Bar.Position = new Vector2(pistons[1].Body.Position.X - (pistons[1].Bar.Texture.Width * pistons[1].Bar.Scale.X) / 10, pistons[1].Body.Position.Y - 1);
                    pistons[1].OriginalBarPosition = pistons[1].Bar.Position.X;
                    pistons[2].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.0f, upperRight.Y - bandSize.Y * 0.111111111f);
                    pistons[2].Bar.Position = new Vector2(pistons[2].Body.Position.X + (pistons[2].Bar.Texture.Width * pistons[2].Bar.Scale.X) / 10, pistons[2].Body.Position.Y - 1);
                    pistons[2].OriginalBarPosition = pistons[2].Bar.Position.X;
                    pistons[3].Body.Position = new Vector2(upperLeft.X + bandSize.X * 0.125f, upperLeft.Y + bandSize.Y * 0.1f);
                    pistons[3].Bar.Position = new Vector2(pistons[3].Body.Position.X - (pistons[3].Bar.Texture.Width * pistons[3].Bar.Scale.X) / 10, pistons[3].Body.Position.Y - 1);
                    pistons[3].OriginalBarPosition = pistons[3].Bar.Position.X;
                    pistons[4].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.22222222f, upperRight.Y + bandSize.Y * 0.33333334f);
                    pistons[4].Bar.Position = new Vector2(pistons[4].Body.Position.X + (pistons[4].Bar.Texture.Width * pistons[4].Bar.Scale.X) / 10, pistons[4].Body.Position.Y - 1);
                    pistons[4].OriginalBarPosition = pistons[4].Bar.Position.X;
                    break;
                case 6:
                    pistons[0].Body.Position = new Vector2(upperLeft.X - bandSize.X * 0.22222222f, upperLeft.Y - bandSize.Y * 0.475f);
                    pistons[0].Bar.Position = new Vector2(pistons[0].Body.Position.X - (pistons[0].Bar.Texture.Width * pistons[0].Bar.Scale.X) / 10, pistons[0].Body.Position.Y - 1);
                    pistons[0].OriginalBarPosition = pistons[0].Bar.Position.X;
                    pistons[1].Body.Position = new Vector2(upperRight.X + bandSize.X * 0.125f, upperRight.Y - bandSize.Y * 0.33333334f);
                    pistons[1].Bar.Position = new Vector2(pistons[1].Body.Position.X + (pistons[1].Bar.Texture.Width * pistons[1].Bar.Scale.X) / 10, pistons[1].Body.Position.Y - 1);
                    pistons[1].OriginalBarPosition = pistons[1].Bar.Position.X;
                    pistons[2].Body.Position = new Vector2(upperLeft.X - bandSize.X * 0.05f, upperLeft.Y - bandSize.Y * 0.2f);
                    pistons[2].Bar.Position = new Vector2(pistons[2].Body.Position.X - (pistons[2].Bar.Texture.Width * pistons[2].Bar.Scale.X) / 10, pistons[2].Body.Position.Y - 1);
                    pistons[2].OriginalBarPosition = pistons[2].Bar.Position.X;
                    pistons[3].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.04f, upperRight.Y - bandSize.Y * 0.033333335f);
                    pistons[3].Bar.Position = new Vector2(pistons[3].Body.Position.X + (pistons[3].Bar.Texture.Width * pistons[3].Bar.Scale.X) / 10, pistons[3].Body.Position.Y - 1);
                    pistons[3].OriginalBarPosition = pistons[3].Bar.Position.X;
                    pistons[4].Body.Position = new Vector2(upperLeft.X + bandSize.X * 0.125f, upperLeft.Y + bandSize.Y * 0.14285715f);
                    pistons[4].Bar.Position = new Vector2(pistons[4].Body.Position.X - (pistons[4].Bar.Texture.Width * pistons[4].Bar.Scale.X) / 10, pistons[4].Body.Position.Y - 1);
                    pistons[4].OriginalBarPosition = pistons[4].Bar.Position.X;
                    pistons[5].Body.Position = new Vector2(upperRight.X - bandSize.X * 0.22222222f, upperRight.Y + bandSize.Y * 0.33333334f);
                    pistons[5].Bar.Position = new Vector2(pistons[5].Body.Position.X + (pistons[5].Bar.Texture.Width * pistons[5].Bar.Scale.X) / 10, pistons[5].Body.Position.Y - 1);
                    pistons[5].OriginalBarPosition = pistons[5].Bar.Position.X;
                    break;
            }
            // BarSpeed is the absolute X distance from each bar's rest position to
            // Band.Position.X; the division by 1 leaves the value unchanged. Example: a bar
            // resting at 206.7 with the band at 640 gets 433.3.
            foreach (Piston piston in pistons)
            {
                if (piston.OriginalBarPosition < conveyor.Band.Position.X)
                {
                    piston.BarSpeed = (conveyor.Band.Position.X - piston.OriginalBarPosition) / 1;
                }
                else
                {
                    piston.BarSpeed = (piston.OriginalBarPosition - conveyor.Band.Position.X) / 1;
                }
            }

        }

        /// <summary>
        /// Mode 1 gives every piston to player one, mode 2 splits them by orientation, and any
        /// other value gives every piston to player two. Push's input path compares this Player
        /// with the player Evaluate reports.
        /// </summary>
        public void SetPlayers(int mode)
        {
            if (mode == 1)
            {
                foreach (Piston piston in pistons)
                {
                    piston.Player = PlayerIndex.One;
                }
            }
            else if (mode == 2)
            {
                foreach (Piston piston in pistons)
                {
                    // Since orientations alternate in every layout, each player ends up with every
                    // other piston.
                    piston.Player = (piston.Orientation == Piston.PusherOrientation.Left) ? PlayerIndex.One : PlayerIndex.Two;
                }
            }
            else
            {
                foreach (Piston piston in pistons)
                {
                    piston.Player = PlayerIndex.Two;
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            // Because controlSwap is held at 10 once reached, the restore fires once per
            // SwapControls call. Example: at 60 frames per second it takes about 600 updates.
            if (controlSwap < 10.0f)
            {
                controlSwap += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (controlSwap >= 10.0f)
                {
                    // Rebuilds gestures and inputs for the stored mode, undoing the mirror; Player
                    // assignments are left as they are.
                    SetPistonsControllers(mode);
                    controlSwap = 10.0f;
                }
            }

            foreach (var piston in pistons)
            {
                // A push ends when the bar's edge facing the band reaches Band.Position.X: for a
                // Left piston, Position.X plus half the scaled bar width must be at least that X;
                // for a Right piston, Position.X minus half must be at most that X. Example: a 200
                // px Left bar at X 545 reaches 645 ≥ 640, so the push ends.
                if (piston.Push && ((piston.Orientation == Piston.PusherOrientation.Left && piston.Bar.Position.X + piston.Bar.Texture.Width * piston.Bar.Scale.X / 2 >= conveyor.Band.Position.X) ||
                    (piston.Orientation == Piston.PusherOrientation.Right && piston.Bar.Position.X - piston.Bar.Texture.Width * piston.Bar.Scale.X / 2 <= conveyor.Band.Position.X)))
                {
                    piston.Push = false;
                }
                
                // The sound is stopped whenever the piston is not pushing, so it never outlasts
                // the stroke.
                if (!piston.Push && piston.Sound.State == SoundState.Playing)
                {
                    piston.Sound.Stop();
                }
                
                // Runs after the flag change, so the piston's own update already sees a push that
                // ended this frame.
                piston.Update(gameTime);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Each piston draws itself in list order.
            foreach (var piston in pistons) piston.Draw(spriteBatch);
        }

        /// <summary>
        /// Push a piston
        /// </summary>
        /// <param name="gesture">The gesture to evaluate</param>
        /// <returns>A piston if it has the chosen gesture or input assigned, null if there's no piston to push</returns>
        public Piston Push(GestureType gesture, InputState input, PlayerIndex? ControllingPlayer, out PlayerIndex player)
        {
            // Set first so the out parameter has a value on the gesture path and when the list is
            // empty; on the input path each Evaluate call overwrites it, so when nothing matches
            // it holds the result for the last piston checked.
            player = PlayerIndex.One;
            // Returns the first match in list order; a later piston with the same gesture or input
            // is never reached in that call.
            foreach (Piston piston in pistons)
            {
                // A non-null input selects the keyboard and gamepad path and the gesture argument
                // is ignored; a null input selects the gesture path.
                if (input != null)
                {
                    // Needs the input to match and then either the player Evaluate reports must
                    // own the piston, or neither gamepad two nor three was connected, in which
                    // case any player's input can drive any piston. Example: with only pad one and
                    // a keyboard, every matching key pushes regardless of Player.
                    if (piston.Input.Evaluate(input, ControllingPlayer, out player) && (piston.Player == player || (!input.GamePadWasConnected[(int)PlayerIndex.Two] && !input.GamePadWasConnected[(int)PlayerIndex.Three])))
                    {
                        piston.Push = true;
                        // Playback starts only from Stopped, so an instance that is already
                        // playing is not restarted; Update stops it when the push ends.
                        if (piston.Sound.State == SoundState.Stopped) piston.Sound.Play();
                        return piston;
                    }
                }
                else
                {
                    // On the gesture path a null ControllingPlayer accepts any piston with that
                    // gesture; otherwise the piston's Player must equal it.
                    if (piston.Gesture == gesture && (piston.Player == ControllingPlayer || ControllingPlayer == null))
                    {
                        piston.Push = true;
                        if (piston.Sound.State == SoundState.Stopped) piston.Sound.Play();
                        return piston;
                    }
                }
            }
            // No piston matched; callers must handle the null.
            return null;
        }

        /// <summary>
        /// Shuffles which piston kind sits in each slot while every slot keeps its layout and
        /// controls. It copies each piston, shuffles the copies, then gives copy i everything tied
        /// to old slot i and reloads its textures for that slot's orientation from the
        /// configuration entry with the same Type. Example: with slots Left, Right, Left, if slot
        /// 2's kind lands in slot 1, slot 1 stays Right with its SwipeLeft gesture but shows that
        /// kind's Right textures.
        /// </summary>
        public void Randomize()
        {
            List<Piston> temp = new List<Piston>();
            foreach (Piston piston in pistons)
            {
                // Each copy carries its kind (Type, textures) and shares the original's Sound
                // instance; new Animation objects are built so copies do not share animations with
                // the old pistons.
                Piston tempPiston = new Piston();
                tempPiston.Body.Texture = piston.Body.Texture;
                tempPiston.Type = piston.Type;
                tempPiston.Orientation = piston.Orientation;
                tempPiston.Body.Position = new Vector2(piston.Body.Position.X, piston.Body.Position.Y);
                tempPiston.Body.Scale = piston.Body.Scale;
                tempPiston.Gesture = piston.Gesture;
                tempPiston.Body.active = piston.Body.active;
                Animation bodyAnimation = new Animation();
                bodyAnimation.Initialize(tempPiston.Body.Texture, Vector2.Zero, tempPiston.Body.Texture.Width, tempPiston.Body.Texture.Height, 1, 0, Color.White, tempPiston.Body.Scale, false);
                tempPiston.Body.SpriteAnimation = bodyAnimation;

                tempPiston.Sound = piston.Sound;
                tempPiston.Input = piston.Input;
                tempPiston.Push = piston.Push;
                tempPiston.OriginalBarPosition = piston.OriginalBarPosition;

                tempPiston.Bar.Active = piston.Bar.Active;
                tempPiston.Bar.Position = piston.Bar.Position;
                tempPiston.Bar.Scale = piston.Bar.Scale;
                tempPiston.Bar.Texture = piston.Bar.Texture;
                Animation barAnimation = new Animation();
                barAnimation.Initialize(tempPiston.Bar.Texture, Vector2.Zero, tempPiston.Bar.Texture.Width, tempPiston.Bar.Texture.Height, 1, 0, Color.White, tempPiston.Bar.Scale, true);
                tempPiston.Bar.SpriteAnimation = barAnimation;
                temp.Add(tempPiston);
            }
            // Fisher–Yates shuffle: n walks from the last index down to 1 and swaps slot n with a
            // random k in 0..n, so given a uniform Next every order is equally likely. Example:
            // three pistons draw k from {0,1,2}, then from {0,1}; with one piston the loop does
            // not run.
            Random rng = new Random();
            int n = temp.Count - 1;
            while (n > 0)
            {
                int k = rng.Next(n + 1);
                var value = temp[k];
                temp[k] = temp[n];
                temp[n] = value;
                n--;
            }

            // Overwrites everything that belongs to slot i with old pistons[i]'s values, so only
            // Type, sound and textures actually move between slots.
            for (int i = 0; i < pistons.Count; i++)
            {
                temp[i].Body.Scale = pistons[i].Body.Scale;
                // SpriteAnimation.Scale is set separately because Animation captured the scale
                // when it was initialized.
                temp[i].Body.SpriteAnimation.Scale = pistons[i].Body.SpriteAnimation.Scale;
                temp[i].Gesture = pistons[i].Gesture;
                temp[i].Body.Position = new Vector2(pistons[i].Body.Position.X, pistons[i].Body.Position.Y);
                temp[i].Bar.Scale = pistons[i].Bar.Scale;
                temp[i].Bar.SpriteAnimation.Scale = pistons[i].Bar.SpriteAnimation.Scale;
                temp[i].Bar.Position = new Vector2(pistons[i].Bar.Position.X, pistons[i].Bar.Position.Y);
                temp[i].Orientation = pistons[i].Orientation;
                temp[i].Input = pistons[i].Input;
                temp[i].OriginalBarPosition = pistons[i].OriginalBarPosition;
                temp[i].BarSpeed = pistons[i].BarSpeed;
                temp[i].Player = pistons[i].Player;
                temp[i].Push = pistons[i].Push;
                // Scans every configuration entry; when several share the Type, the last one wins,
                // and when none matches the copy keeps the textures it carried from its previous
                // slot.
                for (int j = 0; j < gameConfiguration.Pistons.Count; j++)
                {
                    if (temp[i].Type.Equals(gameConfiguration.Pistons[j]["Type"]))
                    {
                        temp[i].Body.Texture = (temp[i].Orientation == Piston.PusherOrientation.Left) ?
                            content.Load<Texture2D>(gameConfiguration.Pistons[j]["TextureNameBodyLeft"]) :
                            content.Load<Texture2D>(gameConfiguration.Pistons[j]["TextureNameBodyRight"]);
                        // SpriteStrip is set along with the sprite so the animation uses the newly
                        // loaded texture too.
                        temp[i].Body.SpriteAnimation.SpriteStrip = temp[i].Body.Texture;
                        temp[i].Bar.Texture = (temp[i].Orientation == Piston.PusherOrientation.Left) ?
                            content.Load<Texture2D>(gameConfiguration.Pistons[j]["TextureNameBarLeft"]) :
                            content.Load<Texture2D>(gameConfiguration.Pistons[j]["TextureNameBarRight"]);
                        temp[i].Bar.SpriteAnimation.SpriteStrip = temp[i].Bar.Texture;
                    }
                }
                // Both animations are marked active for every slot, whatever their earlier state.
                temp[i].Body.SpriteAnimation.Active = true;
                temp[i].Bar.SpriteAnimation.Active = true;
            }
            // Refilling the same list object, rather than assigning temp, lets outside holders of
            // the Pistons list see the shuffled pistons.
            pistons.Clear();
            pistons.AddRange(temp);
        }

        public void ChangeControllingPlayer()
        {
            foreach (var piston in pistons)
            {
                // Swaps player one and two; any other index becomes player one. Example: after
                // SetPlayers(2), Left pistons move to player two and Right ones to player one.
                piston.Player = (piston.Player == PlayerIndex.One) ? PlayerIndex.Two : PlayerIndex.One;
            }
        }

        /// <summary>
        /// Multiplies bar scale, body scale and BarSpeed by the same factor and copies the scales
        /// into the animations. Calls compound: 0.5 followed by 2 returns the original sizes, up to
        /// float rounding. Positions and OriginalBarPosition are left as they are.
        /// </summary>
        public void ModifyScale(float scale)
        {
            for (int i = 0; i < pistons.Count; i++)
            {
                pistons[i].Bar.Scale = new Vector2(pistons[i].Bar.Scale.X * scale, pistons[i].Bar.Scale.Y * scale);
                pistons[i].Bar.SpriteAnimation.Scale = pistons[i].Bar.Scale;
                pistons[i].BarSpeed *= scale;
                pistons[i].Body.Scale = new Vector2(pistons[i].Body.Scale.X * scale, pistons[i].Body.Scale.Y * scale);
                pistons[i].Body.SpriteAnimation.Scale = pistons[i].Body.Scale;
            }
        }

        /// <summary>
        /// Mirrors each gesture left to right, keeping its High, plain or Low level, and assigns
        /// the input normally paired with the new gesture. Whether the keypad or letter key is used
        /// follows from whether the current input holds the keypad key of the old gesture.
        /// Resetting controlSwap makes Update restore the normal layout ten seconds later; calling
        /// this again inside that window mirrors back and restarts the timer.
        /// </summary>
        public void SwapControls()
        {
            controlSwap = 0;
            foreach (Piston piston in pistons)
            {
                switch (piston.Gesture)
                {
                        #region Gestures
                    case Gestures.GestureType.HighSwipeLeft:
                        piston.Gesture = GestureType.HighSwipeRight;
                        // Example: HighSwipeLeft with NumPad9 becomes HighSwipeRight on
                        // LeftTrigger and NumPad7; with any input lacking NumPad9 it gets
                        // LeftTrigger and Q.
                        piston.Input = (piston.Input.Keys.Contains(Keys.NumPad9)) ? new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.NumPad7 }, true) : new InputAction(new[] { Buttons.LeftTrigger }, new[] { Keys.Q }, true);
                        break;
                    case Gestures.GestureType.HighSwipeRight:
                        piston.Gesture = GestureType.HighSwipeLeft;
                        piston.Input = (piston.Input.Keys.Contains(Keys.NumPad7)) ? new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.NumPad9 }, true) : new InputAction(new[] { Buttons.RightTrigger }, new[] { Keys.E }, true);
                        break;
                    case Gestures.GestureType.SwipeLeft:
                        piston.Gesture = GestureType.SwipeRight;
                        piston.Input = (piston.Input.Keys.Contains(Keys.NumPad6)) ? new InputAction(new[] { Buttons.X }, new[] { Keys.NumPad4 }, true) : new InputAction(new[] { Buttons.X }, new[] { Keys.A }, true);
                        break;
                    case Gestures.GestureType.SwipeRight:
                        piston.Gesture = GestureType.SwipeLeft;
                        piston.Input = (piston.Input.Keys.Contains(Keys.NumPad4)) ? new InputAction(new[] { Buttons.Y }, new[] { Keys.NumPad6 }, true) : new InputAction(new[] { Buttons.Y }, new[] { Keys.D }, true);
                        break;
                    case Gestures.GestureType.LowSwipeLeft:
                        piston.Gesture = GestureType.LowSwipeRight;
                        piston.Input = (piston.Input.Keys.Contains(Keys.NumPad3)) ? new InputAction(new[] { Buttons.A }, new[] { Keys.NumPad1 }, true) : new InputAction(new[] { Buttons.A }, new[] { Keys.Z }, true);
                        break;
                    case Gestures.GestureType.LowSwipeRight:
                        piston.Gesture = GestureType.LowSwipeLeft;
                        // A LowSwipeRight piston moves to B and, depending on its keys, NumPad3 or
                        // C, the pair that LowSwipeLeft always uses.
                        piston.Input = (piston.Input.Keys.Contains(Keys.NumPad1)) ? new InputAction(new[] { Buttons.B }, new[] { Keys.NumPad3 }, true) : new InputAction(new[] { Buttons.B }, new[] { Keys.C }, true);
                        break;
                        #endregion
                }
            }
        }

        #endregion

    }
}
