/*
 * Builds a set of two-part container sprites around a conveyor band and then runs them every
 * frame. The constructor reads the container count from the configuration for the current language
 * and loads the container textures into a dictionary. Initialize has to run next: it creates the
 * containers, then sets their textures, scales, positions and animations in that order. Each of
 * those steps branches on the same count of one to six and fills fixed list indexes. Scales and
 * positions come from the band's drawn size and position, so the conveyor must already be scaled
 * and placed. After that, Update, Draw and ModifyScale walk whatever the shared container list
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using RecycleGame.Sprites;
using RecycleGame.Configuration;

namespace RecycleGame
{
    /// <summary>
    /// The layout steps all switch on containerCounter, which is fixed at construction. Update,
    /// Draw and ModifyScale instead loop over the list itself. The two can differ if the list
    /// already held items or if Containers is replaced later.
    /// </summary>
    class ItemContainersContoller
    {
        /// <summary>
        /// Keys for the texture dictionary. The constructor loads one asset for each member. The
        /// Top and Bottom pairs are what SetContainersTextures hands out, and the side (Left or
        /// Right) a container gets depends only on whether its index is even or odd.
        /// </summary>
        enum Textures { GenericLeft, GenericRight, GenericLeftTop, GenericLeftBottom, GenericRightTop, GenericRightBottom };

        /// <summary>
        /// This list is not created here. It is the object passed to the constructor, so containers
        /// appended by SetContainers are visible to whoever supplied it.
        /// </summary>
        List<ItemContainer> containers; // containters
        /// <summary>
        /// Returns the same list object the controller works on, not a copy. Assigning a new list
        /// changes what Update, Draw and ModifyScale walk. containerCounter keeps the count from
        /// construction, so the layout methods would still index the new list by the old count.
        /// </summary>
        public List<ItemContainer> Containers // property
        {
            get { return containers; }
            set { containers = value; }
        }

        /// <summary>
        /// Copied once from the configuration in the constructor. Only 1 to 6 has a layout in each
        /// switch. Any other value falls to a default branch that writes a console message and
        /// assigns nothing.
        /// </summary>
        int containerCounter;
        ContentManager content;
        /// <summary>
        /// Filled with all six enum keys in the constructor, so every lookup in
        /// SetContainersTextures finds its entry. Looking up a key that was never added would throw
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<Textures, Texture2D> textures;
        /// <summary>
        /// Chosen for the language that is current when the controller is built. A later language
        /// change does not update this field or containerCounter.
        /// </summary>
        GameConfiguration gameConfiguration;

        /// <summary>
        /// Only stores references and loads textures; no ItemContainer exists until Initialize
        /// runs. The list must be non-null, because SetContainers adds to it and every other method
        /// indexes it.
        /// </summary>
        public ItemContainersContoller(ContentManager content, List<ItemContainer> containers)
        {
            this.content = content;
            this.containers = containers;

            // The configuration is a collection indexed by the current language, so each language
            // entry can supply its own container count.
            GameVariables variables = GameVariables.Instance;
            gameConfiguration = variables.Configuration[variables.Language];
            // For example, a configured value of 3 makes SetContainers create three containers and
            // makes every later switch take its case 3 layout.
            containerCounter = gameConfiguration.NumberPistons;

            textures = new Dictionary<Textures, Texture2D>();
            // Asset names are relative to the ContentManager's root directory. ContentManager
            // caches assets by name, so building another controller returns the already loaded
            // textures. A missing asset fails here, at construction, with a ContentLoadException.
            textures.Add(Textures.GenericLeft, content.Load<Texture2D>("Containers/containerGenericLeft"));
            textures.Add(Textures.GenericRight, content.Load<Texture2D>("Containers/containerGenericRight"));
            textures.Add(Textures.GenericLeftTop, content.Load<Texture2D>("Containers/containerGenericLeftTop"));
            textures.Add(Textures.GenericLeftBottom, content.Load<Texture2D>("Containers/containerGenericLeftBottom"));
            textures.Add(Textures.GenericRightTop, content.Load<Texture2D>("Containers/containerGenericRightTop"));
            textures.Add(Textures.GenericRightBottom, content.Load<Texture2D>("Containers/containerGenericRightBottom"));
        }

        /// <summary>
        /// Initializes the containers around the conveyor.
        /// </summary>
        public void Initialize(Conveyor conveyor)
        {
            // The order of the five calls matters. SetContainers must come first, since every
            // later step indexes containers[i]. Textures must precede scales, because heightRatio
            // divides by ContainerBottom.Texture.Height. Scales must precede animations, because
            // each Animation is built from the part's current Scale.
            SetContainers(conveyor);
            SetContainersTextures(conveyor);
            SetContainersScales(conveyor);
            // Positions depend only on the band's position, scale and texture, so this step could
            // sit anywhere after SetContainers. Moving it before the scale step would not change
            // the results.
            SetContainersPositions(conveyor);
            // Runs last because it reads both Texture and Scale from the steps above. Any later
            // change to a part's Scale has to be copied into its SpriteAnimation as well, as
            // ModifyScale does.
            SetContainersAnimation(conveyor);
        }

        /// <summary>
        /// Creates the containers for the game
        /// </summary>
        public void SetContainers(Conveyor conveyor)
        {
            // Appends instead of replacing. Starting from an empty list with a count of 3, the new
            // containers land at indexes 0, 1 and 2, which is what the later switches assume. A
            // second Initialize call appends another set: the switches reconfigure indexes 0 to
            // n-1 again, while Update and Draw walk every item.
            for (int i = 0; i < containerCounter; i++)
            {
                // SetContainersTextures writes ContainerTop.Texture and ContainerBottom.Texture
                // right after this, so ItemContainer's constructor must provide both parts.
                ItemContainer container = new ItemContainer();
                containers.Add(container);
            }
        }

        /// <summary>
        /// Gives each container a matching top and bottom texture from the dictionary. It must run
        /// after SetContainers, because it indexes up to containerCounter - 1.
        /// </summary>
        public void SetContainersTextures(Conveyor conveyor)
        {
            // Every case follows one parity rule: even indexes 0, 2 and 4 get the Left pair, and
            // odd indexes 1, 3 and 5 get the Right pair. A count of 5 therefore gives Left, Right,
            // Left, Right, Left. The top and bottom of one container always share a side.
            switch (containerCounter)
            {
                // With one container, index 0 takes the left pair, like index 0 in every other
                // case. The scale step relies on this when it reads the bottom texture height of
                // container 0.
                case 1:
                    containers[0].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[0].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    break;
                // Each higher case repeats the lines of the case below it and adds the next index
                // with the opposite side.
                case 2:
                    containers[0].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[0].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[1].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[1].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    break;
                case 3:
                    containers[0].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[0].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[1].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[1].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    containers[2].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[2].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    break;
                case 4:
                    containers[0].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[0].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[1].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[1].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    containers[2].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[2].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[3].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[3].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    break;
                case 5:
                    containers[0].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[0].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[1].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[1].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    containers[2].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[2].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[3].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[3].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    containers[4].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[4].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    break;
                case 6:
                    containers[0].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[0].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[1].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[1].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    containers[2].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[2].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[3].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[3].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    containers[4].ContainerTop.Texture = textures[Textures.GenericLeftTop];
                    containers[4].ContainerBottom.Texture = textures[Textures.GenericLeftBottom];
                    containers[5].ContainerTop.Texture = textures[Textures.GenericRightTop];
                    containers[5].ContainerBottom.Texture = textures[Textures.GenericRightBottom];
                    break;
                // Counts outside 1 to 6 only write a message and return normally. The containers
                // keep whatever textures ItemContainer starts with, and the following steps go on
                // running.
                default:
                    Console.Write("Error, can't draw that amount of containers");
                    break;
            }
        }

        /// <summary>
        /// Set an animation for each container.
        /// </summary>
        public void SetContainersAnimation(Conveyor conveyor)
        {
            // One local is reused, but each part gets a newly constructed Animation, so no two
            // parts share an animation object.
            Animation animation;
            // Uses the same 1 to 6 branching as the texture step. Each container gets two
            // animations, top first and then bottom, so a count of n builds 2n Animation objects.
            switch (containerCounter)
            {
                case 1:
                    animation = new Animation();
                    // Passes the part's texture, a zero vector, the texture's full width and
                    // height, then 1, 100, Color.White, the part's current Scale and false.
                    // Because Scale is read at this moment, SetContainersScales must already have
                    // run, or the animation keeps the earlier value.
                    animation.Initialize(
                            containers[0].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[0].ContainerTop.Texture.Width,
                            containers[0].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerTop.Scale, false
                    );
                    // Stored on the sprite so that ModifyScale can later reach it through
                    // SpriteAnimation and keep its Scale in step with the sprite's.
                    containers[0].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[0].ContainerBottom.Texture.Width,
                            containers[0].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerBottom.Scale, false
                    );
                    containers[0].ContainerBottom.SpriteAnimation = animation;
                    break;
                // Cases 2 to 6 repeat the same Initialize call for each index in turn, top and
                // then bottom. Only the container index changes, and each case covers indexes 0 to
                // n-1.
                case 2:
                    #region Two containers
                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[0].ContainerTop.Texture.Width,
                            containers[0].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerTop.Scale, false
                    );
                    containers[0].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[0].ContainerBottom.Texture.Width,
                            containers[0].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerBottom.Scale, false
                    );
                    containers[0].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[1].ContainerTop.Texture.Width,
                            containers[1].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerTop.Scale, false
                    );
                    containers[1].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[1].ContainerBottom.Texture.Width,
                            containers[1].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerBottom.Scale, false
                    );
                    containers[1].ContainerBottom.SpriteAnimation = animation;
                    #endregion
                    break;
                case 3:
                    #region Three containers
                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[0].ContainerTop.Texture.Width,
                            containers[0].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerTop.Scale, false
                    );
                    containers[0].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[0].ContainerBottom.Texture.Width,
                            containers[0].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerBottom.Scale, false
                    );
                    containers[0].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[1].ContainerTop.Texture.Width,
                            containers[1].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerTop.Scale, false
                    );
                    containers[1].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[1].ContainerBottom.Texture.Width,
                            containers[1].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerBottom.Scale, false
                    );
                    containers[1].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[2].ContainerTop.Texture.Width,
                            containers[2].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerTop.Scale, false
                    );
                    containers[2].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[2].ContainerBottom.Texture.Width,
                            containers[2].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerBottom.Scale, false
                    );
                    containers[2].ContainerBottom.SpriteAnimation = animation;
                    #endregion
                    break;
                case 4:
                    #region Four containers
                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[0].ContainerTop.Texture.Width,
                            containers[0].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerTop.Scale, false
                    );
                    containers[0].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[0].ContainerBottom.Texture.Width,
                            containers[0].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerBottom.Scale, false
                    );
                    containers[0].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[1].ContainerTop.Texture.Width,
                            containers[1].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerTop.Scale, false
                    );
                    containers[1].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[1].ContainerBottom.Texture.Width,
                            containers[1].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerBottom.Scale, false
                    );
                    containers[1].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[2].ContainerTop.Texture.Width,
                            containers[2].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerTop.Scale, false
                    );
                    containers[2].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[2].ContainerBottom.Texture.Width,
                            containers[2].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerBottom.Scale, false
                    );
                    containers[2].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[3].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[3].ContainerTop.Texture.Width,
                            containers[3].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[3].ContainerTop.Scale, false
                    );
                    containers[3].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[3].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[3].ContainerBottom.Texture.Width,
                            containers[3].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[3].ContainerBottom.Scale, false
                    );
                    containers[3].ContainerBottom.SpriteAnimation = animation;
                    #endregion
                    break;
                case 5:
                    #region Five containers
                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[0].ContainerTop.Texture.Width,
                            containers[0].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerTop.Scale, false
                    );
                    containers[0].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[0].ContainerBottom.Texture.Width,
                            containers[0].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerBottom.Scale, false
                    );
                    containers[0].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[1].ContainerTop.Texture.Width,
                            containers[1].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerTop.Scale, false
                    );
                    containers[1].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[1].ContainerBottom.Texture.Width,
                            containers[1].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerBottom.Scale, false
                    );
                    containers[1].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[2].ContainerTop.Texture.Width,
                            containers[2].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerTop.Scale, false
                    );
                    containers[2].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[2].ContainerBottom.Texture.Width,
                            containers[2].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerBottom.Scale, false
                    );
                    containers[2].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[3].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[3].ContainerTop.Texture.Width,
                            containers[3].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[3].ContainerTop.Scale, false
                    );
                    containers[3].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[3].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[3].ContainerBottom.Texture.Width,
                            containers[3].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[3].ContainerBottom.Scale, false
                    );
                    containers[3].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[4].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[4].ContainerTop.Texture.Width,
                            containers[4].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[4].ContainerTop.Scale, false
                    );
                    containers[4].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[4].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[4].ContainerBottom.Texture.Width,
                            containers[4].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[4].ContainerBottom.Scale, false
                    );
                    containers[4].ContainerBottom.SpriteAnimation = animation;
                    #endregion
                    break;
                case 6:
                    #region Six containers
                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[0].ContainerTop.Texture.Width,
                            containers[0].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerTop.Scale, false
                    );
                    containers[0].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[0].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[0].ContainerBottom.Texture.Width,
                            containers[0].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[0].ContainerBottom.Scale, false
                    );
                    containers[0].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[1].ContainerTop.Texture.Width,
                            containers[1].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerTop.Scale, false
                    );
                    containers[1].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[1].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[1].ContainerBottom.Texture.Width,
                            containers[1].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[1].ContainerBottom.Scale, false
                    );
                    containers[1].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[2].ContainerTop.Texture.Width,
                            containers[2].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerTop.Scale, false
                    );
                    containers[2].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[2].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[2].ContainerBottom.Texture.Width,
                            containers[2].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[2].ContainerBottom.Scale, false
                    );
                    containers[2].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[3].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[3].ContainerTop.Texture.Width,
                            containers[3].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[3].ContainerTop.Scale, false
                    );
                    containers[3].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[3].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[3].ContainerBottom.Texture.Width,
                            containers[3].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[3].ContainerBottom.Scale, false
                    );
                    containers[3].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[4].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[4].ContainerTop.Texture.Width,
                            containers[4].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[4].ContainerTop.Scale, false
                    );
                    containers[4].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[4].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[4].ContainerBottom.Texture.Width,
                            containers[4].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[4].ContainerBottom.Scale, false
                    );
                    containers[4].ContainerBottom.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[5].ContainerTop.Texture,
                            Vector2.Zero,
                            containers[5].ContainerTop.Texture.Width,
                            containers[5].ContainerTop.Texture.Height,
                            1, 100, Color.White, containers[5].ContainerTop.Scale, false
                    );
                    containers[5].ContainerTop.SpriteAnimation = animation;

                    animation = new Animation();
                    animation.Initialize(
                            containers[5].ContainerBottom.Texture,
                            Vector2.Zero,
                            containers[5].ContainerBottom.Texture.Width,
                            containers[5].ContainerBottom.Texture.Height,
                            1, 100, Color.White, containers[5].ContainerBottom.Scale, false
                    );
                    containers[5].ContainerBottom.SpriteAnimation = animation;
                    #endregion
                    break;
                // As in the texture step, an unsupported count only writes a message here, and no
                // SpriteAnimation is assigned to any part.
                default:
                    Console.Write("Error, can't draw that amount of containers");
                    break;
            }
        }

        /// <summary>
        /// Sets ItemContainers scales
        /// </summary>
        public void SetContainersScales(Conveyor conveyor)
        {
            // Divides the band's drawn height by the height of container 0's bottom texture, so
            // the factors below scale containers relative to the band. Example: a band texture 100
            // px tall at Scale.Y 0.6 is 60 px high; a 240 px bottom texture gives 60 / 240 = 0.25.
            // Index 0 always holds the left bottom texture, so this one ratio is used for
            // right-hand containers too.
            float heightRatio = (conveyor.Band.Texture.Height * conveyor.Band.Scale.Y) / containers.ElementAt(0).ContainerBottom.Texture.Height;
            // Each scale is a fixed factor times heightRatio. Tracing case 1 with ratio 0.25: 0.3
            // * 0.8888889 is about 0.26667, and times 0.25 that gives about 0.0667. A 240 px
            // bottom texture is then drawn about 16 px tall. In every case a container's top and
            // bottom get the same scale, so the two parts stay the same size.
            switch (containerCounter)
            {
                case 1:
                    // A single container uses the factor of about 0.26667 on both axes.
                    containers[0].ContainerTop.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[0].ContainerBottom.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    break;
                case 2:
                    // With two containers, index 0 is slightly smaller (0.23333) than index 1
                    // (about 0.26667). Both scales are uniform.
                    containers[0].ContainerTop.Scale = new Vector2(0.23333333f * heightRatio, 0.23333333f * heightRatio);
                    containers[0].ContainerBottom.Scale = new Vector2(0.23333333f * heightRatio, 0.23333333f * heightRatio);
                    containers[1].ContainerTop.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[1].ContainerBottom.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    break;
                case 3:
                    // The factors grow with the index: 0.2, about 0.26667, then about 0.33333.
                    // With ratio 0.25 that gives 0.05, about 0.0667 and about 0.0833.
                    containers[0].ContainerTop.Scale = new Vector2(0.2f * heightRatio, 0.2f * heightRatio);
                    containers[0].ContainerBottom.Scale = new Vector2(0.2f * heightRatio, 0.2f * heightRatio);
                    containers[1].ContainerTop.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[1].ContainerBottom.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[2].ContainerTop.Scale = new Vector2(0.33333334f * heightRatio, 0.33333334f * heightRatio);
                    containers[2].ContainerBottom.Scale = new Vector2(0.33333334f * heightRatio, 0.33333334f * heightRatio);
                    break;
                case 4:
                    // This is the only case where X and Y differ. The X factor rises by 0.1 per
                    // index (0.33333, 0.43333, 0.53333, 0.63333), while Y runs 0.23333, about
                    // 0.26667, 0.3, 0.33333. With ratio 0.25, container 3 gets about (0.158,
                    // 0.083), so it is drawn almost twice as wide as its uniform-scale height
                    // would suggest.
                    containers[0].ContainerTop.Scale = new Vector2(0.33333334f * heightRatio, 0.23333333f * heightRatio);
                    containers[0].ContainerBottom.Scale = new Vector2(0.33333334f * heightRatio, 0.23333333f * heightRatio);
                    containers[1].ContainerTop.Scale = new Vector2(0.43333334f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[1].ContainerBottom.Scale = new Vector2(0.43333334f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[2].ContainerTop.Scale = new Vector2(0.53333336f * heightRatio, 0.3f * heightRatio);
                    containers[2].ContainerBottom.Scale = new Vector2(0.53333336f * heightRatio, 0.3f * heightRatio);
                    containers[3].ContainerTop.Scale = new Vector2(0.6333333f * heightRatio, 0.33333334f * heightRatio);
                    containers[3].ContainerBottom.Scale = new Vector2(0.6333333f * heightRatio, 0.33333334f * heightRatio);
                    break;
                case 5:
                    // Uniform factors rising with the index: 0.2, 0.23333, about 0.26667, 0.3,
                    // 0.33333. Index 0 is the smallest and index 4 the largest.
                    containers[0].ContainerTop.Scale = new Vector2(0.2f * heightRatio, 0.2f * heightRatio);
                    containers[0].ContainerBottom.Scale = new Vector2(0.2f * heightRatio, 0.2f * heightRatio);
                    containers[1].ContainerTop.Scale = new Vector2(0.23333333f * heightRatio, 0.23333333f * heightRatio);
                    containers[1].ContainerBottom.Scale = new Vector2(0.23333333f * heightRatio, 0.23333333f * heightRatio);
                    containers[2].ContainerTop.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[2].ContainerBottom.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[3].ContainerTop.Scale = new Vector2(0.3f * heightRatio, 0.3f * heightRatio);
                    containers[3].ContainerBottom.Scale = new Vector2(0.3f * heightRatio, 0.3f * heightRatio);
                    containers[4].ContainerTop.Scale = new Vector2(0.33333334f * heightRatio, 0.33333334f * heightRatio);
                    containers[4].ContainerBottom.Scale = new Vector2(0.33333334f * heightRatio, 0.33333334f * heightRatio);
                    break;
                case 6:
                    // Uniform factors rising with the index: 0.2, 0.21667, 0.23333, about 0.26667,
                    // 0.3, 0.33333. The first three steps are smaller than those in case 5.
                    containers[0].ContainerTop.Scale = new Vector2(0.2f * heightRatio, 0.2f * heightRatio);
                    containers[0].ContainerBottom.Scale = new Vector2(0.2f * heightRatio, 0.2f * heightRatio);
                    containers[1].ContainerTop.Scale = new Vector2(0.21666667f * heightRatio, 0.21666667f * heightRatio);
                    containers[1].ContainerBottom.Scale = new Vector2(0.21666667f * heightRatio, 0.21666667f * heightRatio);
                    containers[2].ContainerTop.Scale = new Vector2(0.23333333f * heightRatio, 0.23333333f * heightRatio);
                    containers[2].ContainerBottom.Scale = new Vector2(0.23333333f * heightRatio, 0.23333333f * heightRatio);
                    containers[3].ContainerTop.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[3].ContainerBottom.Scale = new Vector2(0.3f * 0.8888889f * heightRatio, 0.3f * 0.8888889f * heightRatio);
                    containers[4].ContainerTop.Scale = new Vector2(0.3f * heightRatio, 0.3f * heightRatio);
                    containers[4].ContainerBottom.Scale = new Vector2(0.3f * heightRatio, 0.3f * heightRatio);
                    containers[5].ContainerTop.Scale = new Vector2(0.33333334f * heightRatio, 0.33333334f * heightRatio);
                    containers[5].ContainerBottom.Scale = new Vector2(0.33333334f * heightRatio, 0.33333334f * heightRatio);
                    break;
                // Unsupported counts leave every Scale as it was. With a count of zero, though,
                // ElementAt(0) on the empty list throws ArgumentOutOfRangeException before this
                // switch is reached.
                default:
                    Console.Write("Error, can't draw that amount of containers");
                    break;
            }
        }

        /// <summary>
        /// Sets containers positions
        /// </summary>
        public void SetContainersPositions(Conveyor conveyor)
        {
            // Copied into a local Vector2, so the offsets below are computed from a snapshot of
            // the band's position when this method runs.
            Vector2 conveyorPosition = new Vector2();
            conveyorPosition.X = conveyor.Band.Position.X;
            conveyorPosition.Y = conveyor.Band.Position.Y;

            Vector2 conveyorSize = new Vector2();
            // The width is the band texture's width divided by its animation's FrameCount, times
            // Scale.X. Example: 1200 px, 4 frames and Scale.X 0.5 give 150. This reads
            // SpriteAnimation on the band, so the conveyor's animation must already be set.
            conveyorSize.X = conveyor.Band.Texture.Width / conveyor.Band.SpriteAnimation.FrameCount * conveyor.Band.Scale.X;
            // The height uses the whole texture height times Scale.Y, the same value that forms
            // the numerator of heightRatio. For example, 100 px at 0.6 gives 60.
            conveyorSize.Y = conveyor.Band.Texture.Height * conveyor.Band.Scale.Y;

            // Each position is the band's position plus a signed fraction of the band's width and
            // height. A subtracted Y fraction puts the sprite above the band's Position.Y, and an
            // added one puts it below. Top and bottom of a container always get identical
            // positions, so the two parts are drawn over each other. The examples below use a band
            // size of 300 by 60.
            switch (containerCounter)
            {
                case 1:
                    // With the band at (100, 200): X = 100 + 300 / 9 ≈ 133.33 and Y = 200 - 60 /
                    // 10 = 194. The single container sits slightly right of and above the band's
                    // position.
                    containers[0].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 9.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 10.0f));
                    containers[0].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 9.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 10.0f));
                    break;
                case 2:
                    // Container 0 goes left and up: 300 / 5 = 60 and 60 / 4 = 15, so with the band
                    // at (100, 200) it lands at (40, 185). Container 1 goes right and down: 300 /
                    // 15 = 20 and 60 * 10 / 120 = 5, which gives (120, 205).
                    containers[0].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 5.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 4.0f));
                    containers[0].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 5.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 4.0f));
                    containers[1].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 15.0f), conveyorPosition.Y + conveyorSize.Y * (10.0f / 120.0f));
                    containers[1].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 15.0f), conveyorPosition.Y + conveyorSize.Y * (10.0f / 120.0f));
                    break;
                case 3:
                    // The Y offsets run -26.67 (60 / 2.25), -6 and +15, so the index order goes
                    // from top to bottom. The X offsets are +66.67, -42.86 and +8.57, so the
                    // containers zigzag across the band's X.
                    containers[0].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 4.5f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 2.25f));
                    containers[0].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 4.5f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 2.25f));
                    containers[1].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (2.0f / 14.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 10.0f));
                    containers[1].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (2.0f / 14.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 10.0f));
                    containers[2].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 35.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 4.0f));
                    containers[2].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 35.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 4.0f));
                    break;
                case 4:
                    // The X offsets alternate sides and widen: -112.5, +154.29, -192.86 and
                    // +248.57. The Y offsets go from -18.33 through -5 and +6 to +27. Even indexes
                    // end up left of the band and odd ones to the right.
                    containers[0].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * ( 9.0f / 24.0f), conveyorPosition.Y - conveyorSize.Y * (11.0f / 36.0f));
                    containers[0].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * ( 9.0f / 24.0f), conveyorPosition.Y - conveyorSize.Y * (11.0f / 36.0f));
                    containers[1].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (18.0f / 35.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 12.0f));
                    containers[1].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (18.0f / 35.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 12.0f));
                    containers[2].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * ( 9.0f / 14.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 10.0f));
                    containers[2].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * ( 9.0f / 14.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 10.0f));
                    containers[3].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (29.0f / 35.0f), conveyorPosition.Y + conveyorSize.Y * (9.0f / 20f));
                    containers[3].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (29.0f / 35.0f), conveyorPosition.Y + conveyorSize.Y * (9.0f / 20f));
                    break;
                case 5:
                    // Container 0 gets the same offset as container 0 in case 3. The Y offsets run
                    // -26.67, -20, -10, 0 and +15, again top to bottom by index. The X offsets are
                    // +66.67, -66.67, +42.86, -33.33 and +6.67.
                    containers[0].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 4.5f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 2.25f));
                    containers[0].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 4.5f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 2.25f));
                    containers[1].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 4.5f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 3.0f));
                    containers[1].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 4.5f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 3.0f));
                    containers[2].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 7.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 6.0f));
                    containers[2].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 7.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 6.0f));
                    // A zero Y fraction puts container 3 exactly at the band's Y. The X offset is
                    // 300 / 9 ≈ 33.33 to the left.
                    containers[3].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 9.0f), conveyorPosition.Y - conveyorSize.Y * 0.0f);
                    containers[3].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 9.0f), conveyorPosition.Y - conveyorSize.Y * 0.0f);
                    containers[4].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (2.0f / 90.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 4.0f));
                    containers[4].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (2.0f / 90.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 4.0f));
                    break;
                case 6:
                    // The Y offsets run -27.27 (60 * 5 / 11), -20, -12, -3, +6 and +17.14, top to
                    // bottom by index. The X offsets alternate: -80, +57.14, -52.17, +30, -25 and
                    // 0.
                    containers[0].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (4.0f / 15.0f), conveyorPosition.Y - conveyorSize.Y * ( 5.0f / 11.0f));
                    containers[0].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (4.0f / 15.0f), conveyorPosition.Y - conveyorSize.Y * ( 5.0f / 11.0f));
                    containers[1].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (4.0f / 21.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 3.0f));
                    containers[1].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (4.0f / 21.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 3.0f));
                    containers[2].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (4.0f / 23.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 5.0f));
                    containers[2].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (4.0f / 23.0f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 5.0f));
                    containers[3].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 10f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 20.0f));
                    containers[3].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * (1.0f / 10f), conveyorPosition.Y - conveyorSize.Y * (1.0f / 20.0f));
                    containers[4].ContainerTop.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 12.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 10.0f));
                    containers[4].ContainerBottom.Position = new Vector2(conveyorPosition.X - conveyorSize.X * (1.0f / 12.0f), conveyorPosition.Y + conveyorSize.Y * (1.0f / 10.0f));
                    // A zero X fraction puts the last container at the band's X. Its Y is 60 * 2 /
                    // 7 ≈ 17.14 below the band's position.
                    containers[5].ContainerTop.Position = new Vector2(conveyorPosition.X + conveyorSize.X * 0.0f, conveyorPosition.Y + conveyorSize.Y * (2.0f / 7.0f));
                    containers[5].ContainerBottom.Position = new Vector2(conveyorPosition.X + conveyorSize.X * 0.0f, conveyorPosition.Y + conveyorSize.Y * (2.0f / 7.0f));
                    break;
                // Unsupported counts leave every position unchanged and only write the message.
                default:
                    Console.Write("Error, can't draw that amount of containers");
                    break;
            }
        }

        /// <summary>
        /// Forwards the frame to each item in list order. It walks the list itself rather than
        /// containerCounter, so every item in the list is updated, including any that the layout
        /// switches never configured.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            foreach (var container in containers)
                container.Update(gameTime);
        }

        /// <summary>
        /// Must be called between the caller's SpriteBatch.Begin and End. Containers are drawn in
        /// list order, index 0 first, and each one draws its own parts.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (var container in containers)
                container.Draw(spriteBatch);
        }

        /// <summary>
        /// Multiplies the current scales rather than setting them, so calls compound. Scaling by
        /// 1.5 and then by 2 leaves every part at 3 times its Initialize size. A scale of 0
        /// collapses all parts, and no later multiplication can bring them back.
        /// </summary>
        public void ModifyScale(float scale)
        {
            // Loops to containers.Count, not containerCounter, so every item in the list is
            // rescaled. Each item must already have both SpriteAnimation objects from Initialize.
            for (int i = 0; i < containers.Count; ++i)
            {
                containers[i].ContainerTop.Scale = new Vector2(containers[i].ContainerTop.Scale.X * scale, containers[i].ContainerTop.Scale.Y * scale);
                // The animation was built with its own copy of the scale in
                // SetContainersAnimation. Without this line, the sprite and its animation would
                // hold different scales after the change.
                containers[i].ContainerTop.SpriteAnimation.Scale = containers[i].ContainerTop.Scale;

                // The bottom part gets the same factor as the top. Parts that started at equal
                // scales, as every layout case sets them, therefore stay equal.
                containers[i].ContainerBottom.Scale = new Vector2(containers[i].ContainerBottom.Scale.X * scale, containers[i].ContainerBottom.Scale.Y * scale);
                containers[i].ContainerBottom.SpriteAnimation.Scale = containers[i].ContainerBottom.Scale;
            }
        }
    }
}
