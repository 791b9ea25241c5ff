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
            this.highscoreTable = new HighscoreTable();
            if (element != null)
            {
                foreach (XElement element2 in element.Descendants("entry"))
                {
                    string name = (string)element2.Element("name");
                    int score = (int)element2.Element("score");
                    string info = (string)element2.Element("info");
                    string time = (string)element2.Element("time");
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
                foreach (XElement element2 in element.Descendants("entry"))
                {
                    int score = (int)element2.Element("score");
                    this.place = (int)element2.Element("place");
                }
            }
        }
    }
}
