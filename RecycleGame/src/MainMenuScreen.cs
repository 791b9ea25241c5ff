/*
 * Builds the top-level menu from localized strings and wires each entry to a handler that pushes
 * the matching screen onto the ScreenManager. The game-mode handlers first reset the players and
 * set the mode on the shared GameVariables singleton. Exit goes through a confirmation box before
 * the game ends. Update pauses, resumes, starts or stops the background music to match whether the
 * menu is active and the volume settings, then refreshes each entry's selection state.
 * UpdateLanguage rewrites the title and entry texts by list position, so it depends on the order
 * in which the constructor adds the entries.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using GameStateManagement;
using RecycleGame.Languages;

namespace RecycleGame
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen() : base(Languages.Strings.MainMenuTitle)
        {
            MenuEntry arcadeMenuEntry = new MenuEntry(Strings.ArcadeEntry);
            MenuEntry cooperationMenuEntry = new MenuEntry(Strings.CooperationEntry);
            MenuEntry versusMenuEntry = new MenuEntry(Strings.VersusEntry);
            MenuEntry scoresMenuEntry = new MenuEntry(Strings.ViewScoresEntry);
            MenuEntry optionsMenuEntry = new MenuEntry(Strings.OptionEntry);            
            MenuEntry exitMenuEntry = new MenuEntry(Strings.ExitEntry);
            MenuEntry testMenuEntry = new MenuEntry("Test");

            // Get the player profile.
            gameVariables = GameVariables.Instance;
            
            // Hook up menu event handlers.
            arcadeMenuEntry.Selected += ArcadeModeEntrySelected;
            cooperationMenuEntry.Selected += CooperationModeEntrySelected;
            versusMenuEntry.Selected += VersusModeEntrySelected;
            scoresMenuEntry.Selected += ScoreModeEntrySelected;
            testMenuEntry.Selected += TestScreenEntrySelected;
            optionsMenuEntry.Selected += OptionsScreenEntrySelected;
            // Exit reuses OnCancel, so choosing it acts like pressing back: it opens the
            // confirmation box instead of exiting at once.
            exitMenuEntry.Selected += OnCancel;
            

            // Add entries to the menu.
            MenuEntries.Add(arcadeMenuEntry);
            MenuEntries.Add(cooperationMenuEntry);
            MenuEntries.Add(versusMenuEntry);
            MenuEntries.Add(scoresMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Arcade game mode entry is selected.
        /// </summary>
        void ArcadeModeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Players are reset and the mode is set before the screen is pushed, because the
            // pushed screen reads Players from the same singleton when it activates.
            gameVariables.NewPlayers();
            gameVariables.Mode = GameVariables.GameMode.Single;
            ScreenManager.AddScreen(new Screens.ArcadeModeScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Scores and options leave gameVariables alone, so the current players and mode are kept.
        /// </summary>
        void ScoreModeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new Screens.ScoresScreen(), e.PlayerIndex);
        }

        void CooperationModeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            gameVariables.NewPlayers();
            gameVariables.Mode = GameVariables.GameMode.Cooperation;
            ScreenManager.AddScreen(new Screens.CooperationModeScreen(), e.PlayerIndex);
        }

        void VersusModeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            gameVariables.NewPlayers();
            gameVariables.Mode = GameVariables.GameMode.Versus;
            ScreenManager.AddScreen(new Screens.VersusModeScreen(), e.PlayerIndex);
        }

        void TestScreenEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            gameVariables.NewPlayers();
            gameVariables.Mode = GameVariables.GameMode.Single;
            // The argument 1 matches the single-player mode set just above; the cooperation screen
            // passes 2 when it waits for a second player.
            ScreenManager.AddScreen(new Screens.WaitingForPlayersScreen(1), e.PlayerIndex);
        }

        void OptionsScreenEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new Screens.OptionsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            string message = Strings.QuitGameMessage;
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            // Only Accepted is handled, so declining just closes the box and the menu stays open.
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion

        #region Update and Draw
        
        /// <summary>
        /// Updates the main menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Play a background music
            if (!backgroundSong.IsDisposed)
            {
                // Pausing, rather than stopping, while another screen has focus keeps the song's
                // position, so the Resume below continues where it left off.
                if (!IsActive && backgroundSong.State == SoundState.Playing)
                    backgroundSong.Pause();

                if (IsActive && backgroundSong.State == SoundState.Paused)
                    backgroundSong.Resume();

                // The song starts only when both the music and sound-effect volumes are non-zero,
                // and the next check stops it only when both are zero. For example, with music at
                // 0.5 and effects at 0, a stopped song stays stopped and a playing one keeps
                // playing.
                if (backgroundSong.State == SoundState.Stopped && gameVariables.MusicVolume != 0 && gameVariables.SoundEffectsVolume != 0)
                {
                    backgroundSong.Play();
                }
                if (gameVariables.MusicVolume == 0 && gameVariables.SoundEffectsVolume == 0)
                    backgroundSong.Stop();
            }

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Only the selected entry counts as selected, and only while the menu is active;
                // when it is covered, every entry updates as unselected.
                bool isSelected = IsActive && (i == selectedEntry);

                MenuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public override void UpdateLanguage()
        {
            // The indices below follow the order of the MenuEntries.Add calls in the constructor.
            menuTitle = Strings.MainMenuTitle;

            //Arcade mode entry
            MenuEntries[0].Text = Strings.ArcadeEntry;

            //Cooperation mode entry
            MenuEntries[1].Text = Strings.CooperationEntry;

            // Versus mode entry
            MenuEntries[2].Text = Strings.VersusEntry;

            //Score mode entry
            MenuEntries[3].Text = Strings.ViewScoresEntry;
            
            //Options mode entry
            MenuEntries[4].Text = Strings.OptionEntry;

            //Exit mode entry
            MenuEntries[5].Text = Strings.ExitEntry;
            
        }

        #endregion
    }
}
