/*
 * Keeps game-wide settings and state in one lazily created object that screens reach through
 * Instance. It holds the current mode, a shared Random, the player list, the music and effect
 * volumes, the screen manager, a language code and per-language configurations. Screens index
 * Configuration by Language, as GameOverScreen does, so an entry for the current language must be
 * stored before such a lookup. The player list starts empty, and NewPlayers fills it with freshly
 * initialized players.
 */
using System;
using System.Collections.Generic;
using RecycleGame.Languages;
using RecycleGame.Configuration;
using GameStateManagement;

namespace RecycleGame
{
    sealed class GameVariables
    {
        public enum GameMode
        { 
            Single = 0,
            Cooperation = 1,
            Versus = 2,
        }
        public enum BonusType
        {
            None = 0,
            ExtraCredit = 1,
            SlowDown = 2,
            DoublePoints = 3,
            RandomizeControls = 4,
            RandomizePistons = 5,
        }
        /// <summary>
        /// NewPlayers always creates this many players. The versus statistics in GameOverScreen
        /// read Players[0] and Players[1], so they depend on there being at least two.
        /// </summary>
        private const int numberPlayers = 2;
        private GameMode mode;
        private Random randomGenerator;
        private List<Player> players;
        private float musicVolume;
        private float soundEffectsVolume;
        private ScreenManager screenManager;
        private string language;
        private Dictionary<string, GameConfiguration> configuration;

        #region Variable declarations
        public GameMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }
        public Random RandomGenerator
        {
            get { return randomGenerator; }
        }
        public List<Player> Players
        {
            get { return players; }
        }
        public float MusicVolume
        {
            get { return musicVolume; }
            set { musicVolume = value; }
        }
        public float SoundEffectsVolume
        {
            get { return soundEffectsVolume; }
            set { soundEffectsVolume = value; }
        }
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            set { screenManager = value; }
        }
        public string Language
        {
            get { return language; }
            set { language = value; }
        }
        public Dictionary<string, GameConfiguration> Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }
        #endregion
        /// <summary>
        /// Assigns a new list instead of clearing the old one, so code still holding the previous
        /// list keeps the previous players. Each player is added before it is initialized through
        /// players[i]. That index matches because the list starts empty.
        /// </summary>
        public void NewPlayers()
        {
            players = new List<Player>();
            for (int i = 0; i < numberPlayers; i++)
            {
                players.Add(new Player());
                players[i].Initialize();
            }
        }
        /// <summary>
        /// Private, so Instance is the only way to get an object. Language defaults to the
        /// two-letter ISO code of Strings.Culture, for example "en". The volumes start at 0.35 and
        /// 0.65, and GameOverScreen assigns MusicVolume directly to a sound instance's Volume.
        /// </summary>
        private GameVariables()
        {
            randomGenerator = new System.Random();
            players = new List<Player>();
            configuration = new Dictionary<string, GameConfiguration>();
            language = Strings.Culture.TwoLetterISOLanguageName;
            musicVolume = 0.35f;
            soundEffectsVolume = 0.65f;
        }

        /// <summary>
        /// The lock object guarding the first creation of instance.
        /// </summary>
        private static object syncRoot = new Object();
        private static volatile GameVariables instance;

        /// <summary>
        /// Double-checked locking. The outer null test skips the lock once an object exists. The
        /// inner test stops two threads that both saw null from each creating one. The volatile
        /// field makes the stored object visible to other threads.
        /// </summary>
        public static GameVariables Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new GameVariables();
                    }
                }
                return instance;
            }
        }
    }
}
