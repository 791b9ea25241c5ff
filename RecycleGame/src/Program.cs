using System;

namespace RecycleGame
{
    /// <summary>
    /// The start: creates the game and runs it until it exits.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            using (Game game = new Game())
            {
                game.Run();
            }
        }
    }
}
