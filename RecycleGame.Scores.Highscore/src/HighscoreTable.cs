/*
 * Keeps high-score entries in an untyped ArrayList in the order they are added, and reports how
 * many there are through getHighscoreLength.
 */
namespace RecycleGame.Scores.Highscore
{
    using System.Collections;

    public class HighscoreTable
    {
        public HighscoreTable()
        {
            this.ScoreArray = new ArrayList();
        }

        /// <summary>
        /// The setter is public, so callers can replace the list, and the other methods then act on
        /// the new one.
        /// </summary>
        public ArrayList ScoreArray { get; set; }

        public void add(HighscoreEntry hs)
        {
            this.ScoreArray.Add(hs);
        }

        public void clear()
        {
            this.ScoreArray.Clear();
        }

        public int getHighscoreLength()
        {
            return this.ScoreArray.Count;
        }
    }
}
