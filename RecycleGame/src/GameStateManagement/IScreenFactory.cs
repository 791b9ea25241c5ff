using System;

namespace GameStateManagement
{
    /// <summary>
    /// Creates screens by type; the game registers one in its services.
    /// </summary>
    public interface IScreenFactory
    {
        GameScreen CreateScreen(Type screenType);
    }
}
