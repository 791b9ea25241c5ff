/*
 * Holds a game's difficulty state. It keeps fixed score thresholds for each kind of increase, a
 * level counter per kind, boolean flags that only callers change, and a target time that shrinks
 * as speed rises. All levels start at 1 and the target time starts at MaxTargetTime. The Increase
 * methods only raise counters, and this class never compares a score against the thresholds
 * itself.
 */
namespace RecycleGame
{
    class Difficulty
    {
        private const long scoreToIncreaseSpeed = 50;
        private const long scoreToSwapPistons = 250;
        private const long scoreToSwapControls = 150;
        private const long scoreToIncludeMoreItems = 30;

        /// <summary>
        /// The target time starts at 20 and each speed step takes 5 off.
        /// </summary>
        private const int maxTargetTime = 20;
        private const int minTargetTime = 5;
        private const int timeInterval = 5;

        private int targetTime;
        private int speedLevel;
        private int randomLevel;
        private int moreItemsLevel;
        private int controlSwapLevel;

        private bool randomized;
        private bool speedIncreased;
        private bool moreItems;
        private bool controlsSwapped;
             
        public long ScoreToIncreaseSpeed { get => scoreToIncreaseSpeed; }
        public long ScoreToSwapPistons { get => scoreToSwapPistons; }
        public long ScoreToSwapControls { get => scoreToSwapControls; }

        public long ScoreToIncludeMoreItems { get => scoreToIncludeMoreItems; }

        public int MaxTargetTime { get => maxTargetTime; }
        public int MinTargetTime { get => minTargetTime; }
        public int TimeInterval { get => timeInterval; }
        public int TargetTime { get => targetTime; set => targetTime = value; }
        public int SpeedLevel { get => speedLevel; set => speedLevel = value; }

        public int RandomeLevel { get => randomLevel; set => randomLevel = value; }
        public int MoreItemsLevel { get => moreItemsLevel; set => moreItemsLevel = value; }
        public int ControlSwapLevel { get => controlSwapLevel; set => controlSwapLevel = value; }

        public bool Randomized { get => randomized; set => randomized = value; }
        public bool SpeedIncreased { get => speedIncreased; set => speedIncreased = value; }
        public bool MoreItems { get => moreItems; set => moreItems = value; }
        public bool ControlsSwapped { get => controlsSwapped; set => controlsSwapped = value; }

        public Difficulty()
        {
            this.targetTime = maxTargetTime;
            this.speedLevel = 1;
            this.randomLevel = 1;
            this.moreItemsLevel = 1;
            this.controlSwapLevel = 1;

            this.randomized = false;
            this.speedIncreased = false;
            this.moreItems = false;
            this.controlsSwapped = false;
        }

        public void SetTargetTime(int targetTime)
        {
            this.targetTime = targetTime;
        }
        public void IncreaseSpeedLevel()
        {
            this.speedLevel++;
            // From 20, the steps give 15, 10, 5 and then 0 or below, because nothing here clamps
            // the value to MinTargetTime.
            this.targetTime -= timeInterval;
        }
        public void IncreaseRandomLevel()
        {
            this.randomLevel++;
        }
        public void IncreaseMoreItemsLevel()
        {
            GameVariables gameVariables = GameVariables.Instance;
            RecycleGame.Configuration.GameConfiguration config = gameVariables.Configuration[gameVariables.Language];
            // Raises the level only while level times piston count is below the pushable item
            // count in the current language's configuration. For example, 3 pistons and 10 items
            // allow levels 2, 3 and 4 (3, 6 and 9 are below 10), and then 12 stops it.
            if (this.moreItemsLevel * config.NumberPistons < config.NumberPushableItems)
                this.moreItemsLevel++;
        }
        public void IncreaseControlsSwappedLevel()
        {
            this.controlSwapLevel++;
        }



    }
}
