/*
 * Shows an options menu with two rows, mute and language, and draws each row's current value in a
 * column on the right. Selection moves with menu up and down input or, while a Kinect skeleton is
 * tracked, with the index that Draw copies into selectedEntry every frame. Selecting mute toggles
 * both stored volumes. Selecting language moves to the next loaded configuration, switches
 * Strings.Culture and asks the screen manager to refresh language, and UpdateLanguage then reloads
 * this screen's texts. Activate builds and places the entries and must run before Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Kinect;

using RecycleGame.Gestures;
using RecycleGame.Languages;
using GameStateManagement;

namespace RecycleGame.Screens
{
    internal class OptionsScreen : MenuScreen
    {
        MenuEntry muteEntry;
        MenuEntry languageEntry;
        /// <summary>
        /// True when both volumes are 0. It chooses between the on and off labels and which way the
        /// next toggle goes.
        /// </summary>
        Boolean muteOn;
        Int32 languageIndex = 0;
        String mute;

        public OptionsScreen()
            : base(Strings.OptionsTitle)
        {
            this.gameVariables = GameVariables.Instance;
            // Reads the starting mute state from the stored volumes, so a game muted earlier opens
            // this screen showing mute on.
            this.muteOn = (this.gameVariables.SoundEffectsVolume == 0 && this.gameVariables.MusicVolume == 0);
        }

        protected virtual void UpdateMenuEntryLocations()
        {
            // The hand-driven index is only computed while player one's skeleton is tracked;
            // otherwise menuIndex keeps its last value.
            if (kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked)
                this.menuIndex = this.MenuIndex(1f, this.MenuEntries.Count);
        }

        public override void Activate(bool instancePreserved)
        {
            // Entries are created and added only on a fresh activation, so a preserved instance
            // does not add them a second time.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                this.muteEntry = new MenuEntry(Strings.OptionsMute);
                this.languageEntry = new MenuEntry(Strings.OptionsLanguage);

                SpriteFont gameFont = content.Load<SpriteFont>("gamefont");

                // Labels start one tenth of the way across and one third down. The language label
                // sits one gamefont line below the mute label, lining up with the values Draw puts
                // at three quarters of the width.
                this.muteEntry.Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 10,
                                                      ScreenManager.GraphicsDevice.Viewport.Height / 3);
                this.languageEntry.Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 10, 
                                                          this.muteEntry.Position.Y + gameFont.LineSpacing);

                this.muteEntry.Selected += MuteEntrySelected;
                this.languageEntry.Selected += LanguageEntrySelected;

                MenuEntries.Add(this.muteEntry);
                MenuEntries.Add(this.languageEntry);

                // Starts with mute highlighted. Draw treats 0 as mute and 1 as language.
                this.selectedEntry = 0;

                this.gameVariables = GameVariables.Instance;
                this.gameConfiguration = this.gameVariables.Configuration[this.gameVariables.Language];

                SoundEffect song = content.Load<SoundEffect>(this.gameConfiguration.Sounds["Menu"]);
                backgroundSong = song.CreateInstance();
                // The menu sound is not looped, and its volume comes from MusicVolume at
                // activation.
                backgroundSong.IsLooped = false;

                backgroundSong.Volume = gameVariables.MusicVolume;

                ScreenManager.Game.ResetElapsedTime();
            }
        }

        // Responds to user input, changing the selected entry and accepting or cancelling.
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;
            Boolean moveUp = false;
            Boolean moveDown = false;

            // Move to the previous menu entry?
            if (menuUp.Evaluate(input, ControllingPlayer, out playerIndex) || moveUp)
            {
                selectedEntry--;
                if (selectedEntry < 0)
                    selectedEntry = MenuEntries.Count - 1;
            }
            // Move to the next menu entry?
            if (menuDown.Evaluate(input, ControllingPlayer, out playerIndex) || moveDown)
            {
                selectedEntry++;
                if (selectedEntry >= MenuEntries.Count)
                    selectedEntry = 0;
            }

            // Select and cancel are exclusive within one call: cancel is checked only when select
            // did not fire.
            if (menuSelect.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (menuCancel.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
            // Gestures are fed to the controller after the button handling, and only while player
            // one is tracked.
            if (kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState ==
                 SkeletonTrackingState.Tracked)
                gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
        }

        // Draws the options screen
        public override void Draw(GameTime gameTime)
        {
            // Runs every frame, so a tracked hand keeps menuIndex current before selectedEntry is
            // copied from it below.
            this.UpdateMenuEntryLocations();

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            if (kinect.Kinect != null)
            {
                if(kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState
                    == SkeletonTrackingState.Tracked)
                {
                    // While tracked, the hand position overrides any selection made with up and
                    // down.
                    this.selectedEntry = this.menuIndex;
                }
            }

            MenuEntry muteEntry = this.muteEntry;
            muteEntry.Draw(this, this.selectedEntry == 0, gameTime);
            // Recomputed each frame so a toggle shows on the next Draw.
            this.mute = (this.muteOn) ? Strings.OptionsMuteOn : Strings.OptionsMuteOff;
            Vector2 muteEntryPosition = new Vector2(graphics.Viewport.Width * 3 / 4, graphics.Viewport.Height / 3);
            // Using half the measured size as the origin centers each value on its position,
            // whatever its width.
            Vector2 muteEntryOrigin = (font.MeasureString(this.mute)) / 2;
            spriteBatch.DrawString(font, this.mute, muteEntryPosition, Color.White,
                                    0, muteEntryOrigin, 1, SpriteEffects.None, 0);

            MenuEntry languageEntry = this.languageEntry;
            languageEntry.Draw(this, this.selectedEntry == 1, gameTime);
            String language = Strings.Culture.NativeName;
            Vector2 languageEntryPosition = new Vector2(muteEntryPosition.X, muteEntryPosition.Y + font.LineSpacing);
            Vector2 languageEntryOrigin = (font.MeasureString(language)) / 2;
            spriteBatch.DrawString(font, language, languageEntryPosition, Color.White,
                                    0, languageEntryOrigin, 1, SpriteEffects.None, 0);

            // draw the menu title
            Vector2 position = new Vector2(graphics.Viewport.Width / 2, 80);
            String header = Strings.OptionsTitle;
            Vector2 origin = font.MeasureString(header) / 2;

            // Multiplying the silver color by TransitionAlpha fades the title in and out with the
            // screen transition.
            Color color = new Color(192, 192, 192) *
                          TransitionAlpha;


            float scale = 1.25f;

            spriteBatch.DrawString(font, header, position, color, 0,
                                   origin, scale, SpriteEffects.None, 0);
            spriteBatch.End();
        }
        private void MuteEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Muting sets both volumes to 0. Unmuting restores fixed levels, 0.3 for music and 1
            // for effects, not the levels in use before muting.
            if (!this.muteOn)
            {
                this.gameVariables.MusicVolume = 0f;
                this.gameVariables.SoundEffectsVolume = 0f;
                this.muteOn = true;
            }
            else
            {
                this.gameVariables.MusicVolume = 0.3f;
                this.gameVariables.SoundEffectsVolume = 1f;
                this.muteOn = false;
            }
        }
        public override void UpdateLanguage()
        {
            // Reads every visible text again from Strings, so a culture change shows up on this
            // already open screen.
            this.menuTitle = Strings.OptionsTitle;
            this.muteEntry.Text = Strings.OptionsMute;
            this.mute = (this.muteOn) ? Strings.OptionsMuteOn : Strings.OptionsMuteOff;
            this.languageEntry.Text = Strings.OptionsLanguage;
        }

        private void LanguageEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Copies the keys so IndexOf can find the current language. An unknown language gives
            // -1.
            List<String> languageKeys = new List<String>(this.gameVariables.Configuration.Keys.ToArray());
            this.languageIndex = languageKeys.IndexOf(this.gameVariables.Language);
            // Moves to the next key and wraps at the end. With keys "en" and "pt", "en" becomes
            // index 1 ("pt"), "pt" wraps to 0 ("en"), and -1 becomes 0, the first key.
            if(this.languageIndex < this.gameVariables.Configuration.Keys.Count - 1)
            {
                this.languageIndex++;
            }
            else
            {
                this.languageIndex = 0;
            }
            // Creating a CultureInfo throws if the key is not a recognized culture name.
            Strings.Culture = new System.Globalization.CultureInfo(this.gameVariables.Configuration.Keys.ElementAt(this.languageIndex));
            // Language is set to the culture's two-letter name, so keys must equal that name for
            // the next IndexOf to find them.
            this.gameVariables.Language = Strings.Culture.TwoLetterISOLanguageName;
            this.ScreenManager.UpdateLanguage();
        }
    }
}
