/*
 * Turns the service's XML replies into objects. parseHighscore builds a new HighscoreTable from
 * every entry element. parsePlace copies the place value from the entry elements into Place.
 * Highscore reads these properties right after each parse call.
 */
namespace RecycleGame.Scores.Highscore
{
    using System.Xml.Linq;

    internal class HighscoreParser
    {
        private HighscoreTable highscoreTable;
        private int place;

        public HighscoreParser()
        {
            this.highscoreTable = new HighscoreTable();
        }

        public HighscoreTable HighscoreTable
        {
            get
            {
                return this.highscoreTable;
            }
        }

        public int Place
        {
            get
            {
                return this.place;
            }
        }

        public void parseHighscore(string data)
        {
            XElement element = XElement.Parse(data);
            // A new table on each call means earlier tables handed to callers are left unchanged.
            this.highscoreTable = new HighscoreTable();
            if (element != null)
            {
                foreach (XElement entry in element.Descendants("entry"))
                {
                    string name = (string)entry.Element("name");
                    // The explicit int cast throws if the score child is missing or not an
                    // integer; the string casts yield null for a missing child instead.
                    int score = (int)entry.Element("score");
                    string info = (string)entry.Element("info");
                    string time = (string)entry.Element("time");
                    HighscoreEntry hs = new HighscoreEntry(name, score, info, time);
                    this.highscoreTable.add(hs);
                }
            }
        }

        public void parsePlace(string data)
        {
            XElement element = XElement.Parse(data);
            if (element != null)
            {
                // With several entries the last one's place wins; with none, place keeps its
                // previous value.
                foreach (XElement entry in element.Descendants("entry"))
                {
                    int score = (int)entry.Element("score");
                    this.place = (int)entry.Element("place");
                }
            }
        }
    }
}
