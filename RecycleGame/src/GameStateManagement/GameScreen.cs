using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// One layer of the screen stack: a menu, a game or a popup. The screen manager updates the
    /// stack from the top, gives input to the top screen that is on, and draws from the bottom.
    /// </summary>
    public abstract class GameScreen
    {
        private bool otherScreenHasFocus;

        /// <summary>
        /// A popup leaves the screens beneath it drawn.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; } = TimeSpan.Zero;

        public TimeSpan TransitionOffTime { get; protected set; } = TimeSpan.Zero;

        /// <summary>
        /// 0 when the screen is fully on, 1 when it is fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// Set by ExitScreen: the screen transitions off and then removes itself.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player who may control this screen, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        public virtual void Activate(bool instancePreserved) { }

        public virtual void Deactivate() { }

        public virtual void Unload() { }

        /// <summary>
        /// Runs the transitions; it runs even when the screen is covered or has no focus.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition towards its end; false once it is there.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta = time == TimeSpan.Zero ? 1 :
                (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called only while the screen is the top one that is on.
        /// </summary>
        public virtual void HandleInput(GameTime gameTime, InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Reloads the screen's texts after the language changes.
        /// </summary>
        public virtual void UpdateLanguage() { }

        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }
    }
}
