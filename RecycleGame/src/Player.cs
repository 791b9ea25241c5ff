/*
 * Holds one player's state for a game: credits, score, the last scoring action, per-type
 * statistics and the controllers for conveyor, pistons, item containers and items. The constructor
 * builds the controllers around one shared Conveyor and Difficulty. Initialize must then run once
 * before the items controller and statistics are usable.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RecycleGame;
using RecycleGame.Configuration;
using RecycleGame.Sprites;

namespace RecycleGame
{
    /// <summary>
    /// Represents current playerdata
    /// </summary>
    class Player
    {
        #region enum

        /// <summary>
        /// Kind of the most recent scoring event, stored in LastAction; a new player starts with
        /// None.
        /// </summary>
        public enum Action
        {
            None, Score, ExtraCredit, SlowDown, DoublePoints
        }
        #endregion

        #region Properties

        private Texture2D avatar;
        public Texture2D Avatar
        {
            get { return avatar; }
            set { avatar = value; }
        }

        private int credits;
        public int Credits
        {
            get { return credits; }
            set { credits = value; }
        }

        private long score;
        public long Score
        {
            get { return score; }
            set { score = value; }
        }

        private Difficulty difficulty;
        public Difficulty Difficulty
        {
            get { return difficulty; }
            set { difficulty = value; }
        }

        private ItemsController itemsController;
        public ItemsController ItemsController
        {
            get { return itemsController; }
            set { itemsController = value; }
        }

        /// <summary>
        /// Counts keyed by piston Type plus "Fail", each set to zero by Initialize.
        /// </summary>
        private Dictionary<string, int> statistics;
        public Dictionary<string, int> Statistics
        {
            get { return statistics; }
            set { statistics = value; }
        }

        private ConveyorController conveyorController;
        public ConveyorController ConveyorController
        {
            get { return conveyorController; }
            set { conveyorController = value; }
        }

        private PistonsController pistonsController;
        public PistonsController PistonsController
        {
            get { return pistonsController; }
            set { pistonsController = value; }
        }

        private List<Piston> activePistons;
        public List<Piston> ActivePistons
        {
            get { return activePistons; }
            set { activePistons = value; }
        }

        private ItemContainersContoller containersController;
        public ItemContainersContoller ContainersController
        {
            get { return containersController; }
            set { containersController = value; }
        }

        private Player.Action lastAction;
        public Player.Action LastAction
        {
            get { return lastAction; }
            set { lastAction = value; }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Starts with 10 credits and zero score. The same Difficulty instance goes to the conveyor
        /// controller here and to the items controller in Initialize, so both see any change made
        /// to it.
        /// </summary>
        public Player()
        {
            credits = 10;
            score = 0;
            lastAction = Player.Action.None;            

            var screenManager = GameVariables.Instance.ScreenManager;
            // A new ContentManager rooted at the Content folder, built from the game services of
            // the screen manager held by GameVariables.
            var content = new ContentManager(screenManager.Game.Services, "Content");

            difficulty = new Difficulty();

            conveyorController = new ConveyorController(new Conveyor(), content, screenManager, difficulty);
            pistonsController = new PistonsController(content, conveyorController.Conveyor, new List<Piston>());
            containersController = new ItemContainersContoller(content, new List<ItemContainer>());

            activePistons = new List<Piston>();

            statistics = new Dictionary<string, int>();
        }

        public void Initialize()
        {
            var screenManager = GameVariables.Instance.ScreenManager;
            var content = new ContentManager(screenManager.Game.Services, "Content");

            conveyorController.Initialize();
            pistonsController.Initialize(conveyorController.Conveyor);
            containersController.Initialize(conveyorController.Conveyor);            
            // ItemsController stays null until this line runs.
            itemsController = new ItemsController(content, conveyorController.Conveyor, new List<Item>(), difficulty);           

            // Calling Initialize twice, or having two pistons with the same Type, makes
            // statistics.Add throw ArgumentException. A piston Type of "Fail" would also collide
            // with the key added after the loop.
            foreach (Piston piston in pistonsController.Pistons)
            {
                statistics.Add(piston.Type, 0);
            }
            statistics.Add("Fail", 0);
        }
        #endregion
    }
}
