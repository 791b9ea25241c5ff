/*
 * Drives the game through the shared GameHost with simulated keyboard and gamepad input, then
 * checks the results in the global GameVariables players and in private screen fields read by
 * reflection. Every test starts from the main menu and walks its entries with Down and Enter to
 * reach a game mode or the options screen. Input and Frames advance game time, so items ride the
 * belt, pistons push and screen transitions finish. The host and GameVariables.Instance are shared
 * across the "Game" collection, so each test resets to the main menu first and the language test
 * restores the culture afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RecycleGame.Configuration;
using RecycleGame.Languages;
using RecycleGame.Screens;
using RecycleGame.Sprites;
using Xunit;

namespace RecycleGame.Tests
{
    /// <summary>
    /// By keyboard: the three games, pause, game over and options, each
    /// reached from the main menu.
    /// </summary>
    [Collection("Game")]
    public class GameplayTests
    {
        private readonly GameHost host;

        /// <summary>
        /// xUnit supplies the collection's host. ToMainMenu runs before every test, so Start counts
        /// its Down presses from the menu's first entry.
        /// </summary>
        public GameplayTests(GameHost host)
        {
            this.host = host;
            host.ToMainMenu();
        }

        /// <summary>
        /// Returns the focused screen typed as T. The entry count is the number of Down presses
        /// from the currently selected main-menu entry, which is the first one right after
        /// ToMainMenu. Assert.IsType fails the test if Enter opened a different screen.
        /// </summary>
        private T Start<T>(int entry) where T : GameScreen
        {
            for (int i = 0; i < entry; i++)
                host.Press(Keys.Down);
            host.Press(Keys.Enter);
            return Assert.IsType<T>(host.Focused);
        }

        /// <summary>
        /// Reads from the singleton, so the result is whichever player object the current game
        /// created.
        /// </summary>
        private static Player Player(int index)
        {
            return GameVariables.Instance.Players[index];
        }

        /// <summary>
        /// Compares vertical positions. half is half the bar's drawn height (texture height times Y
        /// scale), and the item counts as level within half of that, a quarter of the bar's height.
        /// For example, a 40-pixel bar at scale 1 gives half = 20 and a tolerance of 10.
        /// </summary>
        private static bool LevelWith(Item item, Piston piston)
        {
            float half = piston.Bar.Texture.Height * piston.Bar.Scale.Y / 2;
            return Math.Abs(item.Position.Y - piston.Bar.Position.Y) < half / 2;
        }

        /// <summary>
        /// Lets the item ride down to the piston's bar, then pushes that piston with its key.
        /// </summary>
        private void RideAndPush(Item item, Piston piston)
        {
            // Steps 0.02 s at a time, at most 2000 steps (40 s of game time), until the item is
            // level. The assert then makes a missed alignment fail here rather than in the
            // caller's score checks.
            for (int i = 0; i < 2000 && !LevelWith(item, piston); i++)
                host.Input(0.02);
            Assert.True(LevelWith(item, piston));
            // One input step with the piston's first key held.
            host.Input(0.02, piston.Input.Keys[0]);
            // Keeps stepping, up to 100 times, until the item stops going Straight, so the caller
            // sees the push's result.
            for (int i = 0; i < 100 && item.Direction == Item.DirectionEnum.Straight; i++)
                host.Input(0.02);
        }

        /// <summary>
        /// Creates a bonus with its own ContentManager on the game's services, an empty animation
        /// and a sound instance. It then appends the bonus to the player's items so the next input
        /// can take it.
        /// </summary>
        private BonusItem AddBonus(Player player, string type)
        {
            ContentManager content = new ContentManager(host.Game.Services, "Content");
            // The configuration is chosen by the current language, so that language's sound table
            // must have a "Bonus" key.
            GameConfiguration configuration = GameVariables.Instance.Configuration[GameVariables.Instance.Language];
            BonusItem bonus = new BonusItem(content);
            bonus.Type = type;
            bonus.SpriteAnimation = new Animation();
            bonus.Sound = content.Load<SoundEffect>(configuration.Sounds["Bonus"]).CreateInstance();
            player.ItemsController.Items.Add(bonus);
            return bonus;
        }

        [Fact]
        public void ArcadeItemGrowsAndTheRightPistonScoresIt()
        {
            Start<ArcadeModeScreen>(0);
            Player player = Player(0);

            // Assert.Single also checks that an arcade game starts with exactly one item.
            Item first = Assert.Single(player.ItemsController.Items);
            float startScale = first.Scale.X;
            // The right piston is the one whose Type matches the item's Type.
            Piston right = player.PistonsController.Pistons.First(p => p.Type == first.Type);
            RideAndPush(first, right);

            Assert.True(first.Scale.X > startScale);
            Assert.Equal(((PushableItem)first).Points, player.Score);
            Assert.Equal(1, player.Statistics[right.Type]);
        }

        [Fact]
        public void ArcadeWrongPistonCostsACreditAndCountsAsFail()
        {
            Start<ArcadeModeScreen>(0);
            Player player = Player(0);
            Item first = player.ItemsController.Items[0];
            RideAndPush(first, player.PistonsController.Pistons.First(p => p.Type != first.Type));

            Assert.Equal(0, player.Score);
            // The bonus test expects 11 credits after one extra credit, so a game starts with 10
            // and one miss leaves 9.
            Assert.Equal(9, player.Credits);
            Assert.Equal(1, player.Statistics["Fail"]);
        }

        [Fact]
        public void ArcadeItemThatLeavesTheBeltCostsACredit()
        {
            Start<ArcadeModeScreen>(0);
            Player player = Player(0);
            Item first = player.ItemsController.Items[0];

            // Steps 0.05 s, up to 2000 times (100 s), until the item has been removed from the
            // belt's list.
            for (int i = 0; i < 2000 && player.ItemsController.Items.Contains(first); i++)
                host.Input(0.05);

            Assert.DoesNotContain(first, player.ItemsController.Items);
            Assert.Equal(9, player.Credits);
            Assert.Equal(1, player.Statistics["Fail"]);
        }

        [Fact]
        public void ArcadeEnterTakesABonusAndShowsItsMessage()
        {
            ArcadeModeScreen screen = Start<ArcadeModeScreen>(0);
            AddBonus(Player(0), "ExtraCredit");

            // Enter during an arcade game takes the bonus added above.
            host.Input(0.02, Keys.Enter);

            Assert.Equal(11, Player(0).Credits);
            // The private message field is built from the localized Strings.Credits text.
            Assert.Equal("+1 " + Strings.Credits, Field<string>(screen, "message"));
        }

        [Fact]
        public void CooperationGivesTheLeftPistonsToPlayerOneAndTheRightToPlayerTwo()
        {
            Start<CooperationModeScreen>(1);
            Piston[] pistons = Player(0).PistonsController.Pistons.ToArray();
            // In cooperation player one's controller holds pistons on both sides: left-facing ones
            // belong to PlayerIndex.One and the others to PlayerIndex.Two.
            Assert.All(pistons, p => Assert.Equal(p.Orientation == Piston.PusherOrientation.Left ? PlayerIndex.One : PlayerIndex.Two, p.Player));

            Piston rightSide = pistons.First(p => p.Orientation == Piston.PusherOrientation.Right);
            // Pad feeds the focused screen directly. Player one's Y leaves the right-side piston
            // alone, and player two's Y pushes it.
            Pad(PlayerIndex.One, Buttons.Y);
            Assert.False(rightSide.Push);
            Pad(PlayerIndex.Two, Buttons.Y);
            Assert.True(rightSide.Push);

            // With player two out of credits, one input step and three frames are enough for the
            // game-over screen to take focus.
            Player(1).Credits = 0;
            host.Input(0.02);
            host.Frames(3);
            Assert.IsType<GameOverScreen>(host.Focused);
        }

        /// <summary>
        /// Two gamepads are connected and one of them presses a button.
        /// </summary>
        private void Pad(PlayerIndex player, Buttons button)
        {
            // A fresh InputState with gamepad slots 0 and 1 marked connected, where only the
            // chosen player's slot has the button down.
            InputState input = new InputState();
            for (int i = 0; i < 2; i++)
            {
                input.GamePadWasConnected[i] = true;
                input.CurrentGamePadStates[i] = (PlayerIndex)i == player ?
                    new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button) :
                    new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, new Buttons[0]);
            }
            // Calls HandleInput on the focused screen with 0.02 s elapsed, going around the host's
            // Input.
            host.Focused.HandleInput(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.02)), input);
        }

        [Fact]
        public void VersusGivesEachPlayerItsKeysAndTheBonusHitsTheOther()
        {
            VersusModeScreen screen = Start<VersusModeScreen>(2);
            Piston one = Player(0).PistonsController.Pistons[0];
            Piston two = Player(1).PistonsController.Pistons[0];

            // Q pushes only player one's first piston; NumPad7 pushes player two's.
            host.Input(0.02, Keys.Q);
            Assert.True(one.Push);
            Assert.False(two.Push);
            host.Input(0.02, Keys.NumPad7);
            Assert.True(two.Push);

            AddBonus(Player(0), "RandomizeControls");
            // Space takes player one's bonus. RandomizeControls acts on player two, so its first
            // key becomes NumPad9 and the private middleMessagePlayer2 shows the swap text.
            host.Input(0.02, Keys.Space);
            Assert.Equal(Keys.NumPad9, two.Input.Keys[0]);
            Assert.Equal(Strings.ControlSwap, Field<string>(screen, "middleMessagePlayer2"));

            // Drawing makes no new textures: the bars and the divider share one white pixel.
            int resources = Resources();
            // Ten frames must register fewer than ten new graphics resources, so drawing cannot
            // create a texture each frame.
            host.Frames(10);
            Assert.True(Resources() - resources < 10);

            // Start on player one's gamepad pauses the game and takes no bonus.
            AddBonus(Player(0), "ExtraCredit");
            int credits = Player(0).Credits;
            Pad(PlayerIndex.One, Buttons.Start);
            Assert.IsType<PauseMenuScreen>(host.Focused);
            Assert.Equal(credits, Player(0).Credits);
            // Enter on the pause menu's first entry resumes, and 60 frames let the transition
            // finish.
            host.Press(Keys.Enter);
            host.Frames(60);

            // Player one runs out of credits while player two holds 10 points, so the private
            // winner field must be player two.
            Player(1).Score = 10;
            Player(0).Credits = 0;
            host.Input(0.02);
            host.Frames(3);
            GameOverScreen gameOver = Assert.IsType<GameOverScreen>(host.Focused);
            Assert.Equal(PlayerIndex.Two, Field<PlayerIndex>(gameOver, "winner"));
        }

        [Fact]
        public void PauseStopsTheGameResumeReturnsAndQuitGoesBackToTheMainMenu()
        {
            ArcadeModeScreen game = Start<ArcadeModeScreen>(0);
            Item item = Player(0).ItemsController.Items[0];

            host.Press(Keys.Escape);
            Assert.IsType<PauseMenuScreen>(host.Focused);
            // The position is taken after pausing. It must not change over 60 frames, and
            // pauseAlpha above 0 shows the game screen fading under the menu.
            Vector2 position = item.Position;
            host.Frames(60);
            Assert.Equal(position, item.Position);
            Assert.True(Field<float>(game, "pauseAlpha") > 0);

            host.Press(Keys.Enter);
            host.Frames(60);
            Assert.Same(game, host.Focused);

            // Escape, Down, Enter chooses the pause menu's second entry, which asks for
            // confirmation in a message box. Enter accepts, and 120 frames let the screens exit.
            host.Press(Keys.Escape);
            host.Press(Keys.Down);
            host.Press(Keys.Enter);
            Assert.IsType<MessageBoxScreen>(host.Focused);
            host.Press(Keys.Enter);
            host.Frames(120);

            // Only the background and the main menu remain, in that order.
            GameScreen[] screens = host.ScreenManager.GetScreens();
            Assert.Equal(2, screens.Length);
            Assert.IsType<BackgroundScreen>(screens[0]);
            Assert.IsType<MainMenuScreen>(screens[1]);
        }

        [Fact]
        public void GameOverCountsEachTypeAndEnterGoesOnToSaveTheScore()
        {
            Start<ArcadeModeScreen>(0);
            Player(0).Credits = 0;
            host.Input(0.02);
            host.Frames(3);

            Assert.IsType<GameOverScreen>(host.Focused);
            // The sequences are compared in order: each piston type as the controller lists them,
            // then "Fail".
            Assert.Equal(Player(0).PistonsController.Pistons.Select(p => p.Type).Concat(new[] { "Fail" }),
                         Player(0).Statistics.Keys);
            host.Frames(10);

            host.Press(Keys.Enter);
            Assert.IsType<SaveScoreScreen>(host.Focused);
        }

        [Fact]
        public void OptionsSelectionWrapsAndMuteTogglesBothVolumes()
        {
            // The options screen is reached with four Down presses.
            Start<OptionsScreen>(4);
            GameVariables variables = GameVariables.Instance;
            // Volume state is global and earlier tests may have toggled it, so the expected values
            // follow the state found here.
            bool muted = variables.MusicVolume == 0;

            // Down past the last entry wraps back to Mute.
            host.Press(Keys.Down);
            host.Press(Keys.Down);
            host.Press(Keys.Enter);
            // Muting sets both volumes to 0; unmuting restores music to 0.3 and sound effects to
            // 1. The second Enter reverses the music again.
            Assert.Equal(muted ? 0.3f : 0f, variables.MusicVolume);
            Assert.Equal(muted ? 1f : 0f, variables.SoundEffectsVolume);
            host.Press(Keys.Enter);
            Assert.Equal(muted ? 0f : 0.3f, variables.MusicVolume);
        }

        [Fact]
        public void OptionsLanguageChangesEveryOpenScreenAndTheNextGame()
        {
            // The language is restored in finally, through culture, setting and UpdateLanguage on
            // open screens, so later tests in the collection see the original strings.
            string before = GameVariables.Instance.Language;
            try
            {
                Start<OptionsScreen>(4);
                // Down moves the selection to the language entry.
                host.Press(Keys.Down);
                // Two configurations are loaded: "pt" is at most two presses away.
                for (int i = 0; i < 2 && GameVariables.Instance.Language != "pt"; i++)
                    host.Press(Keys.Enter);

                Assert.Equal("pt", Strings.Culture.Name);
                // The main menu under the options screen was relabelled in place: its second entry
                // now reads in Portuguese.
                MainMenuScreen menu = host.Top<MainMenuScreen>();
                Assert.Equal("Cooperação", menu.MenuEntries[1].Text);

                host.Press(Keys.Escape);
                // After Escape the selection still sits on Options, and the IsType check confirms
                // that two Down presses land on the arcade entry.
                Start<ArcadeModeScreen>(2);
                // Statistics keys come from the new language's configuration, so they hold
                // Portuguese item types.
                Assert.Contains("Papel", Player(0).Statistics.Keys);
            }
            finally
            {
                Strings.Culture = new System.Globalization.CultureInfo(before);
                GameVariables.Instance.Language = before;
                host.ScreenManager.UpdateLanguage();
            }
        }

        private int Resources()
        {
            // Reads the GraphicsDevice's private _resources set by reflection. The count of weak
            // references in it is compared before and after drawing.
            FieldInfo resources = typeof(GraphicsDevice).GetField("_resources", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((System.Collections.Generic.HashSet<WeakReference>)resources.GetValue(host.Game.GraphicsDevice)).Count;
        }

        internal static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name. GetField returns null for a wrong name, and
            // the call then throws NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }
}
