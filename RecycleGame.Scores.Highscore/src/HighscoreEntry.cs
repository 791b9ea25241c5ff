/*
 * Holds one high-score row as read from the server reply: name, numeric score, extra info, and a
 * time kept as text.
 */
namespace RecycleGame.Scores.Highscore
{
    public class HighscoreEntry
    {
        public HighscoreEntry(string name, int score, string info, string time)
        {
            this.Name = name;
            this.Score = score;
            this.Info = info;
            this.Time = time;
        }

        public string Name { get; set; }

        public string Info { get; set; }

        public int Score { get; set; }

        public string Time { get; set; }
    }
}
