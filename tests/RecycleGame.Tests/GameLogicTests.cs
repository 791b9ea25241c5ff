/*
 * Tests the game rules by calling GameLogic directly on player 0 of the shared game and checking
 * the player's state and logic.Message. The last two tests go through the running screens or the
 * configuration instead. Each test first returns the game to the main menu and then makes new
 * players, so no state left by an earlier test is seen. Most tests change player 0's score and
 * then run one difficulty step, a bonus or a recycle.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using RecycleGame.Configuration;
using RecycleGame.Languages;
using RecycleGame.Screens;
using RecycleGame.Sprites;
using Xunit;

namespace RecycleGame.Tests
{
    /// <summary>
    /// The rules the games rest on: difficulty steps, piston and control swaps, bonuses and
    /// double points.
    /// </summary>
    [Collection("Game")]
    public class GameLogicTests
    {
        private readonly GameHost host;
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test gets its own
        /// GameLogic and Message.
        /// </summary>
        private readonly GameLogic logic = new GameLogic();
        private readonly Player player;

        public GameLogicTests(GameHost host)
        {
            this.host = host;
            // Runs frames until the main menu is active, up to 600, so screens from a previous
            // test no longer take input before the players are replaced.
            host.ToMainMenu();
            GameVariables.Instance.NewPlayers();
            player = GameVariables.Instance.Players[0];
        }

        [Fact]
        public void SpeedRisesEveryFiftyPointsDownToTheShortestTargetTime()
        {
            // Fifty points is the first speed step; one update must already bring TargetTime to
            // 15.
            player.Score = 50;
            logic.SpeedDifficultyUpdate(player);
            Assert.Equal(15, player.Difficulty.TargetTime);
            Assert.Equal(Strings.SpeedIncrease, logic.Message);

            player.Score = 1000;
            // Twenty more steps at 1000 points are expected to reach the floor and stop there
            // rather than go below MinTargetTime.
            for (int i = 0; i < 20; i++)
                logic.SpeedDifficultyUpdate(player);
            Assert.Equal(player.Difficulty.MinTargetTime, player.Difficulty.TargetTime);
        }

        [Fact]
        public void MoreItemKindsComeEveryThirtyPointsUntilAllAreInAndThenNoMessage()
        {
            player.Score = 30;
            logic.MoreItemsDifficultyUpdate(player);
            Assert.Equal(2, player.Difficulty.MoreItemsLevel);
            Assert.Equal(Strings.MoreItems, logic.Message);

            // Walks the score from 30 to 190 in tens, one update each, which is expected to raise
            // the level only once more, to 3.
            for (; player.Score < 200; player.Score += 10)
                logic.MoreItemsDifficultyUpdate(player);
            Assert.Equal(3, player.Difficulty.MoreItemsLevel);

            // Cleared so the test can check that further updates at the top level set no new
            // message.
            logic.Message = "";
            logic.MoreItemsDifficultyUpdate(player);
            logic.MoreItemsDifficultyUpdate(player);
            Assert.Equal("", logic.Message);
        }

        [Fact]
        public void PistonSwapShufflesTheTypesAndKeepsTheKeysInPlace()
        {
            Piston[] before = player.PistonsController.Pistons.ToArray();
            player.Score = 250;
            logic.PistonsSwapDifficultyUpdate(player, false);

            Piston[] after = player.PistonsController.Pistons.ToArray();
            Assert.Equal(Strings.PistonSwap, logic.Message);
            // Sorting both sides compares the types as multisets: the swap may reorder types but
            // must not add or drop any.
            Assert.Equal(before.Select(p => p.Type).OrderBy(t => t), after.Select(p => p.Type).OrderBy(t => t));
            // Compared by index, so each slot keeps its key and body position while its type
            // changes.
            Assert.Equal(before.Select(p => p.Input.Keys[0]), after.Select(p => p.Input.Keys[0]));
            Assert.Equal(before.Select(p => p.Body.Position), after.Select(p => p.Body.Position));
        }

        [Fact]
        public void ControlSwapHandsThePistonsToTheOtherPlayer()
        {
            // With two players there is someone to hand control to; afterwards left-facing pistons
            // belong to player Two and the rest to player One.
            player.PistonsController.SetPlayers(2);
            player.Score = 150;
            logic.ControlSwapDifficultyUpdate(player);

            Assert.Equal(Strings.ControlSwap, logic.Message);
            Assert.All(player.PistonsController.Pistons, p =>
                Assert.Equal(p.Orientation == Piston.PusherOrientation.Left ? PlayerIndex.Two : PlayerIndex.One, p.Player));
        }

        [Fact]
        public void RandomizeControlsMirrorsTheKeysAndGesturesForTenSeconds()
        {
            Piston top = player.PistonsController.Pistons[0];
            logic.RandomizeControls(player);
            Assert.Equal(Keys.NumPad9, top.Input.Keys[0]);
            Assert.Equal(Gestures.GestureType.HighSwipeLeft, top.Gesture);

            // Ten seconds of elapsed game time is expected to end the mirroring and restore the
            // top piston's NumPad7 key.
            player.PistonsController.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(10)));
            Assert.Equal(Keys.NumPad7, top.Input.Keys[0]);
        }

        [Theory]
        [InlineData("ExtraCredit", "ExtraCredit")]
        [InlineData("DecreaseSpeed", "SlowDown")]
        [InlineData("DoublePoints", "DoublePoints")]
        [InlineData("RandomizePistons", "RandomizePistons")]
        public void ABonusItemTakesEffectAndLeavesTheBelt(string type, string effect)
        {
            // The item type and the bonus name differ for one case: a DecreaseSpeed item yields
            // SlowDown.
            GameVariables.BonusType bonus = System.Enum.Parse<GameVariables.BonusType>(effect);
            player.ItemsController.Items.Clear();
            // Baselines for the checks below: TargetTime 15 is expected to become 20 only for
            // SlowDown, and credits 10 to become 11 only for ExtraCredit.
            player.Difficulty.TargetTime = 15;
            BonusItem item = new BonusItem(new Microsoft.Xna.Framework.Content.ContentManager(host.Game.Services, "Content"));
            item.Type = type;
            item.Sound = player.PistonsController.Pistons[0].Sound;
            player.ItemsController.Items.Add(item);

            Assert.Equal(bonus, logic.ActivateBonusItem(player));
            Assert.Empty(player.ItemsController.Items);
            Assert.Equal(bonus == GameVariables.BonusType.ExtraCredit ? 11 : 10, player.Credits);
            Assert.Equal(bonus == GameVariables.BonusType.SlowDown ? 20 : 15, player.Difficulty.TargetTime);
            Assert.Equal(bonus == GameVariables.BonusType.DoublePoints, player.ItemsController.DoublePoints);
        }

        [Fact]
        public void WithDoublePointsTheRightPistonScoresTwice()
        {
            player.ItemsController.StartDoublePoints();
            PushableItem item = (PushableItem)player.ItemsController.Items[0];
            Piston piston = player.PistonsController.Pistons.First(p => p.Type == item.Type);
            // Moving the item onto the matching piston's bar makes this push a hit.
            item.Position = piston.Bar.Position;

            Assert.True(logic.RecycleItem(player, piston));
            // The new players start at score 0, so the score equals the points of this one push,
            // doubled.
            Assert.Equal(2 * item.Points, player.Score);
            Assert.Equal("+" + 2 * item.Points + " " + Strings.Points, logic.Message);
        }

        [Fact]
        public void TheGameShowsADifficultyStepInItsMessageBar()
        {
            // Enter on the main menu must leave the arcade mode screen focused.
            host.Press(Keys.Enter);
            ArcadeModeScreen screen = Assert.IsType<ArcadeModeScreen>(host.Focused);
            GameVariables.Instance.Players[0].Score = 50;
            // One input call with 0.02 s of game time lets the screen see the score of 50 and take
            // the speed step into its private message field.
            host.Input(0.02);

            Assert.Equal(Strings.SpeedIncrease, GameplayTests.Field<string>(screen, "message"));
        }

        [Fact]
        public void SixContainersGrowDownTheBelt()
        {
            GameConfiguration configuration = GameVariables.Instance.Configuration[GameVariables.Instance.Language];
            int pistons = configuration.NumberPistons;
            // The configuration is shared by the whole process, so the finally block restores the
            // old piston count for later tests.
            configuration.NumberPistons = 6;
            try
            {
                ItemContainersContoller containers = new ItemContainersContoller(new ContentManager(host.Game.Services, "Content"), new List<ItemContainer>());
                containers.Initialize(player.ConveyorController.Conveyor);

                float[] scales = containers.Containers.Select(c => c.ContainerTop.Scale.Y).ToArray();
                // Equal to its own sorted order and all distinct, so the scales strictly increase
                // down the belt.
                Assert.Equal(scales.OrderBy(scale => scale), scales);
                Assert.Equal(6, scales.Distinct().Count());
            }
            finally
            {
                configuration.NumberPistons = pistons;
            }
        }
    }
}
