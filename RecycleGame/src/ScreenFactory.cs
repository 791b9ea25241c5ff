using System;
using GameStateManagement;

namespace RecycleGame
{    /// <summary>
    /// The implementation of the IScreenFactory-interface, simply creates new instances
    /// of the screen-classes.
    /// </summary>
    public class ScreenFactory : IScreenFactory
    {                
        /// <summary>
        /// Creates an instance of the given screen type.
        /// </summary>
        public GameScreen CreateScreen(Type screenType)
        {
            return Activator.CreateInstance(screenType) as GameScreen;
        }
    }
}
