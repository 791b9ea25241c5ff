/*
 * Tests that drive the shared game by keyboard: each test starts at the main menu, presses keys
 * through GameHost, runs frames where a screen needs time to close, then checks the focused screen
 * or the screen list.
 */
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using RecycleGame.Languages;
using RecycleGame.Screens;
using Xunit;

namespace RecycleGame.Tests
{
    /// <summary>
    /// The start, the main menu's navigation and the exit.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameHost host;

        public StartTests(GameHost host)
        {
            this.host = host;
            // Each test assumes it starts here, with Arcade selected, whatever screen the previous
            // test left focused.
            host.ToMainMenu();
        }

        [Fact]
        public void StartShowsBackgroundAndMainMenuInTheCurrentLanguage()
        {
            Assert.Contains("en", GameVariables.Instance.Configuration.Keys);
            Assert.Contains("pt", GameVariables.Instance.Configuration.Keys);

            GameScreen[] screens = host.ScreenManager.GetScreens();
            Assert.IsType<BackgroundScreen>(screens[0]);
            MainMenuScreen menu = Assert.IsType<MainMenuScreen>(screens[1]);
            Assert.Equal(new[] { Strings.ArcadeEntry, Strings.CooperationEntry, Strings.VersusEntry, Strings.ViewScoresEntry, Strings.OptionEntry, Strings.ExitEntry },
                         menu.MenuEntries.Select(e => e.Text));
        }

        [Fact]
        public void DownMovesTheSelectionAndEnterOpensTheSelectedScreen()
        {
            // Four Downs from Arcade, entry 0, reach Options, entry 4 of the list checked above.
            for (int i = 0; i < 4; i++)
                host.Press(Keys.Down);
            host.Press(Keys.Enter);

            Assert.IsType<OptionsScreen>(host.Focused);
        }

        [Fact]
        public void UpFromTheFirstEntryWrapsToExit()
        {
            // Up from entry 0 wraps to the last entry, Exit, which opens the quit box.
            host.Press(Keys.Up);
            host.Press(Keys.Enter);

            Assert.IsType<MessageBoxScreen>(host.Focused);
        }

        [Fact]
        public void EscapeAsksToQuitAndEscapeInTheBoxClosesIt()
        {
            host.Press(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(host.Focused);

            // Escape only starts the box's exit; the frames let it finish so it leaves the screen
            // list.
            host.Press(Keys.Escape);
            host.Frames(30);

            Assert.IsType<MainMenuScreen>(host.Focused);
            Assert.Null(host.Top<MessageBoxScreen>());
        }

        [Fact]
        public void EnterInTheQuitBoxEndsTheProgram()
        {
            bool exiting = false;
            // Subscribed before the keys, so an exit raised while Enter is handled is seen.
            host.Game.Exiting += (sender, e) => exiting = true;

            host.Press(Keys.Escape);
            host.Press(Keys.Enter);

            Assert.True(exiting);
        }
    }
}
