/*
 * Holds the menu's entries, input actions and menu sound, and turns each frame's input into a
 * selected index that entries read when they update and draw. HandleInput applies keyboard and
 * gamepad actions first; then, while player one is tracked, it overwrites the selection from the
 * hand height and feeds the skeleton to the gesture controller. Draw lays out entries and title
 * from TransitionPosition inside one SpriteBatch pass.
 */
using System;
using System.Collections.Generic;
using Microsoft.Kinect;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RecycleGame;
using RecycleGame.Configuration;
using RecycleGame.Gestures;
using RecycleGame.Screens;

namespace GameStateManagement
{
    /// <summary>
    /// A screen with a title and a list of entries. Up and down move the selection and wrap,
    /// select raises the entry's event, cancel calls OnCancel. While player one is tracked, the
    /// right hand's height picks the entry, a swipe right selects it and the Cancel gesture
    /// cancels.
    /// </summary>
    class MenuScreen : KinectScreen
    {
        /// <summary>
        /// Subclasses add entries through MenuEntries; selectedEntry and menuIndex are indices into
        /// this list.
        /// </summary>
        private readonly List<MenuEntry> menuEntries = new List<MenuEntry>();

        protected string menuTitle;
        protected int selectedEntry;
        protected int menuIndex;
        protected ContentManager content;
        protected GameVariables gameVariables;
        protected GameConfiguration gameConfiguration;
        protected SoundEffectInstance backgroundSong;

        protected InputAction menuUp;
        protected InputAction menuDown;
        protected InputAction menuSelect;
        protected InputAction menuCancel;
        protected InputAction menuFinish;

        protected internal IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // Half a second each way, so ExitScreen lets the menu slide out instead of removing it
            // at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Every action reacts only to a new press, so holding a key moves or selects once
            // rather than every frame.
            menuUp = new InputAction(
                new[] { Buttons.DPadUp, Buttons.LeftThumbstickUp },
                new[] { Keys.Up },
                true);
            menuDown = new InputAction(
                new[] { Buttons.DPadDown, Buttons.LeftThumbstickDown },
                new[] { Keys.Down },
                true);
            menuSelect = new InputAction(
                new[] { Buttons.A },
                new[] { Keys.Enter, Keys.Space },
                true);
            menuCancel = new InputAction(
                new[] { Buttons.B, Buttons.Back },
                new[] { Keys.Escape },
                true);
            menuFinish = new InputAction(
                new[] { Buttons.Start },
                new[] { Keys.Tab },
                true);

            gestureControllerPlayer1.GestureRecognized += OnGestureRecognized;
        }

        /// <summary>
        /// Loads the configuration's menu sound.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            // A preserved instance keeps its content and sound, so loading runs only on a fresh
            // activation; the ContentManager is created lazily and then reused.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                gameVariables = GameVariables.Instance;
                gameConfiguration = gameVariables.Configuration[gameVariables.Language];

                // The asset name comes from the current language's configuration under the key
                // Menu, and the instance starts at the saved music volume without being played
                // here.
                backgroundSong = content.Load<SoundEffect>(gameConfiguration.Sounds["Menu"]).CreateInstance();
                backgroundSong.Volume = gameVariables.MusicVolume;
            }
        }

        /// <summary>
        /// Disposes the menu sound, so that an Update still running after the screen is removed
        /// sees it disposed and leaves it alone.
        /// </summary>
        public override void Unload()
        {
            if (backgroundSong != null)
                backgroundSong.Dispose();
            if (content != null)
                content.Unload();
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;

            if (menuUp.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                // Wraps around: moving up from entry 0 with four entries lands on entry 3, and
                // moving down past the last lands on entry 0.
                selectedEntry--;
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (menuDown.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                selectedEntry++;
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // Select and cancel exclude each other in one frame; select is checked first and wins.
            if (menuSelect.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (menuCancel.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }

            // While player one is tracked, the hand height replaces whatever the keys just chose,
            // so keyboard and gamepad moves do not last while the body is seen.
            if (kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked)
            {
                menuIndex = MenuIndex(1, menuEntries.Count);
                selectedEntry = menuIndex;
                gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
            }
        }

        /// <summary>
        /// The entry that player one's right hand points at: its height between head (the first
        /// entry) and hip (the last).
        /// </summary>
        public int MenuIndex(float indexStart, float indexEnd)
        {
            float aux;
            Vector2 rightHand = kinect.RightHandVectorPlayer1;
            Vector2 head = kinect.HeadVectorPlayer1;
            Vector2 hip = kinect.HipVectorPlayer1;

            // The hand height becomes a fraction from 0 at the head to 1 at the hip, clamped
            // outside that band; the code treats a smaller Y as higher.
            if (rightHand.Y >= hip.Y)
                aux = 1.0f;
            else if (rightHand.Y <= head.Y)
                aux = 0;
            else
                aux = (rightHand.Y - head.Y) / (hip.Y - head.Y);

            // With four entries and the hand halfway, 1 + 0.5 × 3 = 2.5 floors to 2, giving entry
            // 1; at the hip, 4 − 1 = 3, the last entry.
            return (int)Math.Floor(MathHelper.Lerp(indexStart, indexEnd, aux)) - 1;
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Raises that entry's Selected event, so what selecting does is set by the entry's
            // subscribers.
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Matches EventHandler&lt;PlayerIndexEventArgs&gt;, so it can be attached to a MenuEntry's
        /// Selected event.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// Gestures always act as player one, since only player one's skeleton is fed to this
        /// controller; other gesture types are ignored.
        /// </summary>
        private void OnGestureRecognized(object sender, GestureEventArgs e)
        {
            switch (e.GestureType)
            {
                case GestureType.SwipeRight:
                    OnSelectEntry(selectedEntry, PlayerIndex.One);
                    break;
                case GestureType.Cancel:
                    OnCancel(PlayerIndex.One);
                    break;
            }
        }

        /// <summary>
        /// Centres the entries in a column that slides in and out with the transition.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            // Squaring eases the slide: at TransitionPosition 0.5 the offset is 0.25, moving
            // entries 64 pixels left while turning on or 128 right while turning off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = new Vector2(0f, 175f);

            foreach (MenuEntry menuEntry in menuEntries)
            {
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                menuEntry.Position = position;
                position.Y += menuEntry.GetHeight(this);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Only an active screen highlights its selection, so a covered or unfocused menu lets
            // every entry's fade fall back to 0.
            for (int i = 0; i < menuEntries.Count; i++)
                menuEntries[i].Update(this, IsActive && i == selectedEntry, gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            UpdateMenuEntryLocations();

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
                menuEntries[i].Draw(this, IsActive && i == selectedEntry, gameTime);

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            // The title drops from Y −20 when fully off to 80 when fully on, centred by using half
            // its measured size as origin, at 1.25 scale.
            Vector2 titlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, 80 - transitionOffset * 100);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(192, 192, 192) * TransitionAlpha;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, 1.25f, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
