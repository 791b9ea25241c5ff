using System;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RecycleGame;
using Xunit;

namespace RecycleGame.Tests
{
    /// <summary>
    /// Every test that needs the game shares one: the game keeps its state in singletons, so a
    /// process holds one Game. It runs in a real window (under Xvfb on a machine with no screen).
    /// </summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection : ICollectionFixture<GameHost>
    {
    }

    public class GameHost : IDisposable
    {
        public RecycleGame.Game Game { get; }

        public GameHost()
        {
            Game = new RecycleGame.Game();
            Game.RunOneFrame();
        }

        internal ScreenManager ScreenManager
        {
            get { return GameVariables.Instance.ScreenManager; }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// The screen that the screen manager hands the input to: the top one that is on.
        /// </summary>
        internal GameScreen Focused
        {
            get
            {
                return ScreenManager.GetScreens().Reverse().First(s =>
                    s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active);
            }
        }

        internal T Top<T>() where T : GameScreen
        {
            return ScreenManager.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// Gives the focused screen one frame of input in which these keys are newly pressed,
        /// then lets the game run a few frames.
        /// </summary>
        internal void Press(params Keys[] keys)
        {
            Input(0.02, keys);
            Frames(3);
        }

        /// <summary>
        /// One HandleInput call on the focused screen, with this much game time passing.
        /// </summary>
        internal void Input(double seconds, params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
            Focused.HandleInput(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds)), input);
        }

        /// <summary>
        /// Back to the background and the main menu, as the pause menu's Quit does it.
        /// </summary>
        internal void ToMainMenu()
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
            for (int i = 0; i < 600 && !(Focused is MainMenuScreen && Focused.ScreenState == ScreenState.Active); i++)
                Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
