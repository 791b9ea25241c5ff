/*
 * Shows a paused menu with two entries. Resume closes this screen through the base class's cancel
 * handling. Quit first asks for confirmation in a message box and then replaces every screen with
 * the background and main menu.
 */
using Microsoft.Xna.Framework;
using GameStateManagement;

namespace RecycleGame
{
    /// <summary>
    /// PauseMenuScreen class used in a game pause menu
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        private MenuEntry resumeGameMenuEntry = new MenuEntry(RecycleGame.Languages.Strings.ResumeEntry);
        private MenuEntry quitGameMenuEntry = new MenuEntry(RecycleGame.Languages.Strings.QuitEntry);

        public PauseMenuScreen() : base(RecycleGame.Languages.Strings.Paused)
        {
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }
        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string message = RecycleGame.Languages.Strings.QuitGameMessage;

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // The confirmation box is added on top of this menu for the same controlling player.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        private void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // LoadingScreen.Load exits all current screens, including the game and this menu, and
            // then adds the two new ones. Passing false shows no slow-load screen, and null lets
            // any player control them.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }
    }
}
