/*
 * Exercises the high-score client, View scores and Save score against an HTTP server that the
 * class fixture keeps answering, restarting it before each test. Posted scores sit above the
 * current top score, so their place in the table is known whatever earlier runs stored. The
 * client's internal parser is called by reflection. The screens are reached through the shared
 * GameHost and checked through their private fields. Tests of the down path first try to stop the
 * server and return without checking when they cannot.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RecycleGame.Scores.Highscore;
using RecycleGame.Screens;
using Xunit;
using Xunit.Abstractions;

namespace RecycleGame.Tests
{
    /// <summary>
    /// The high-score client, View scores and Save score, against the stand-in
    /// server, and their paths with the server down. A test of the down path checks nothing when
    /// the server that answers was started by another process (it is not this one's to stop).
    /// </summary>
    [Collection("Game")]
    public class HighscoreTests : IClassFixture<HighscoreServerFixture>
    {
        private readonly GameHost host;
        private readonly HighscoreServerFixture server;
        private readonly ITestOutputHelper output;

        /// <summary>
        /// EnsureUp before each test brings the server back if a previous down-path test stopped
        /// it.
        /// </summary>
        public HighscoreTests(GameHost host, HighscoreServerFixture server, ITestOutputHelper output)
        {
            this.host = host;
            this.server = server;
            this.output = output;
            server.EnsureUp();
        }

        [Fact]
        public void ClientPostsScoresAndReadsThemHighestFirstWithTheirPlace()
        {
            // Both posts go above the highest stored score, so they become the first two rows; on
            // an empty table that is 10 and 20.
            int top = TopScore();
            Highscore client = new Highscore();

            // The client returns "OK" for each accepted post.
            Assert.Equal("OK", client.postScore("1", "LOW", "RecycleGame", (top + 10).ToString()));
            Assert.Equal("OK", client.postScore("1", "HIGH", "RecycleGame", (top + 20).ToString()));

            // The table is read highest first. top+10 is in place 2 because only top+20 is above
            // it.
            Assert.Equal(new[] { ("HIGH", top + 20, "RecycleGame"), ("LOW", top + 10, "RecycleGame") },
                         Entries(client.getScore()).Take(2).Select(e => (e.Name, e.Score, e.Info)));
            Assert.Equal(2, client.getPlace((top + 10).ToString()));

            // Reading again gives the table once, not twice.
            int count = Entries(client.getScore()).Length;
            Assert.Equal(count, Entries(client.getScore()).Length);
        }

        [Fact]
        public void ParserReadsTheTableInItsOrderAndThePlaceFromItsElement()
        {
            // parseHighscore keeps entries in document order (90 before 120), unsorted, and keeps
            // the time as raw text.
            object parser = Parse("parseHighscore",
                "<highscores><entry><name>ANA</name><score>90</score><info>RecycleGame</info><time>2024-01-02 03:04:05</time></entry>" +
                "<entry><name>BO</name><score>120</score><info>X</info><time>t</time></entry></highscores>");
            HighscoreEntry[] table = Entries((HighscoreTable)parser.GetType().GetProperty("HighscoreTable").GetValue(parser));
            Assert.Equal(new[] { ("ANA", 90, "RecycleGame", "2024-01-02 03:04:05"), ("BO", 120, "X", "t") },
                         table.Select(e => (e.Name, e.Score, e.Info, e.Time)));

            // parsePlace takes the place from the place element rather than working it out from
            // the score.
            parser = Parse("parsePlace", "<highscores><entry><score>500</score><place>7</place></entry></highscores>");
            Assert.Equal(7, parser.GetType().GetProperty("Place").GetValue(parser));
        }

        [Fact]
        public void ClientThrowsWhenNoServerListens()
        {
            // Returns without checking when the server here cannot be stopped.
            if (!StopServer())
                return;
            Highscore client = new Highscore();

            // Each of the three client calls throws WebException when nothing listens.
            Assert.Throws<WebException>(() => client.getScore());
            Assert.Throws<WebException>(() => client.postScore("1", "A", "RecycleGame", "1"));
            Assert.Throws<WebException>(() => client.getPlace("1"));
        }

        [Fact]
        public void ViewScoresShowsTheStoredScoresAndEscapeReturns()
        {
            // Adding 7 to the top score makes this entry the first row of the screen's table.
            int score = TopScore() + 7;
            new Highscore().postScore("1", "VIEW", "RecycleGame", score.ToString());

            ScoresScreen scores = OpenViewScores();

            HighscoreEntry first = Entries(Field<HighscoreTable>(scores, "highscoreTable"))[0];
            Assert.Equal(("VIEW", score), (first.Name, first.Score));
            // Escape plus 40 frames lets the scores screen finish exiting, leaving the main menu
            // focused.
            host.Press(Keys.Escape);
            host.Frames(40);
            Assert.Null(host.Top<ScoresScreen>());
            Assert.IsType<MainMenuScreen>(host.Focused);
        }

        [Fact]
        public void ViewScoresWithTheServerDownDrawsWithNoTable()
        {
            if (!StopServer())
                return;

            // With no server the screen still opens and draws five frames, with its table left
            // null.
            ScoresScreen scores = OpenViewScores();

            Assert.Null(Field<HighscoreTable>(scores, "highscoreTable"));
        }

        [Fact]
        public void SaveScorePostsTheTypedNameShowsThePlaceAndClosesFiveSecondsLater()
        {
            // Adding 30 to the top score puts this entry in place 1.
            int score = TopScore() + 30;
            SaveScoreScreen save = OpenSaveScore(score);

            host.Press(Keys.Enter);                       // F, the first letter selected
            host.Press(Keys.Down);
            host.Press(Keys.Enter);                       // G
            host.Press(Keys.Up);
            host.Press(Keys.Up);
            host.Press(Keys.Enter);                       // E
            for (int i = 0; i < 5; i++)
                host.Press(Keys.Up);                      // E, D, C, B, A, then "<-"
            host.Press(Keys.Enter);                       // deletes the E
            // Tab submits the name: the screen posts it with the score and reads back the table
            // and the place.
            host.Input(0.02, Keys.Tab);

            HighscoreEntry first = Entries(Field<HighscoreTable>(save, "highscoreTable"))[0];
            Assert.Equal(("FG", score), (first.Name, first.Score));
            Assert.Equal(1, Field<int>(save, "place"));

            // Nine half-second steps (4.5 s after the Tab) keep the screen open. The tenth passes
            // 5 s and starts its exit, and 40 frames let it leave the stack.
            for (int i = 0; i < 9; i++)
                host.Input(0.5);
            Assert.False(save.IsExiting);
            host.Input(0.5);
            host.Frames(40);
            Assert.Null(host.Top<SaveScoreScreen>());
        }

        [Fact]
        public void SaveScoreWithTheServerDownShowsPlaceMinusOneAndEscapeLeaves()
        {
            if (!StopServer())
                return;
            SaveScoreScreen save = OpenSaveScore(10);

            // Tab with the server down leaves place at −1 and no table, and Escape still exits.
            host.Press(Keys.Tab);

            Assert.Equal(-1, Field<int>(save, "place"));
            Assert.Null(Field<HighscoreTable>(save, "highscoreTable"));
            host.Press(Keys.Escape);
            Assert.True(save.IsExiting);
        }

        /// <summary>
        /// Main menu, Down to View scores, Enter; then a few frames drawn.
        /// </summary>
        private ScoresScreen OpenViewScores()
        {
            // ToMainMenu clears whatever a previous test left; View scores is three Down presses
            // from the first entry.
            host.ToMainMenu();
            for (int i = 0; i < 3; i++)
                host.Press(Keys.Down);
            host.Press(Keys.Enter);
            ScoresScreen scores = Assert.IsType<ScoresScreen>(host.Focused);
            host.Frames(5);
            return scores;
        }

        /// <summary>
        /// A game over of player one with this score, then Enter, as at the end of an Arcade game.
        /// </summary>
        private SaveScoreScreen OpenSaveScore(int score)
        {
            host.ToMainMenu();
            // NewPlayers resets the players before player one's score is set. The game-over screen
            // is added directly, and three frames pass before Enter.
            GameVariables.Instance.NewPlayers();
            GameVariables.Instance.Players[0].Score = score;
            host.ScreenManager.AddScreen(new GameOverScreen(PlayerIndex.One), PlayerIndex.One);
            host.Frames(3);
            host.Press(Keys.Enter);
            return Assert.IsType<SaveScoreScreen>(host.Focused);
        }

        private bool StopServer()
        {
            if (server.Stop())
                return true;
            // Logs why the down path was skipped, so the test's early pass is explained in its
            // output.
            output.WriteLine("The high-score server was started by another process; the down path is not checked.");
            return false;
        }

        private static int TopScore()
        {
            // DefaultIfEmpty(0) makes an empty table give 0 instead of Max throwing.
            return Entries(new Highscore().getScore()).Select(e => e.Score).DefaultIfEmpty(0).Max();
        }

        private static HighscoreEntry[] Entries(HighscoreTable table)
        {
            // ScoreArray is cast element by element into a typed array.
            return table.ScoreArray.Cast<HighscoreEntry>().ToArray();
        }

        /// <summary>
        /// A new HighscoreParser (internal to the client) after one call of this method on this XML.
        /// </summary>
        private static object Parse(string method, string xml)
        {
            // The parser type is looked up by full name; GetType returns null if no such type
            // exists.
            Type type = typeof(Highscore).Assembly.GetType("RecycleGame.Scores.Highscore.HighscoreParser");
            object parser = Activator.CreateInstance(type);
            type.GetMethod(method).Invoke(parser, new object[] { xml });
            return parser;
        }

        private static T Field<T>(object screen, string name)
        {
            // Reads a private instance field of the screen by name.
            return (T)screen.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }
    }
}
