/*
 * Reads a game setup XML file once, in the constructor, and flattens it into string dictionaries
 * that callers read through the getters. Texture names go into Conveyor and into one dictionary
 * per piston, pushable item and bonus item. Every music and sound file name, from whichever
 * section holds it, goes into the single Sounds dictionary. Only the three counts become integers,
 * so a field such as Points is handed out as text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RecycleGame.Configuration
{
    class GameConfiguration
    {
        /// <summary>
        /// Read from PistonsCount, independently of how many Piston elements are listed.
        /// </summary>
        private int numberPistons;
        public int NumberPistons
        {
            get { return numberPistons; }
            set { numberPistons = value; }
        }

        private int numberPushableItems;
        public int NumberPushableItems
        {
            get { return numberPushableItems; }
            set { numberPushableItems = value; }
        }

        /// <summary>
        /// Bonus items whose Mode is exactly "Normal" (case-sensitive) count here; any other Mode
        /// counts toward NumberBonusItemsVersus.
        /// </summary>
        private int numberBonusItemsNormal;
        public int NumberBonusItemsNormal
        {
            get { return numberBonusItemsNormal; }
            set { numberBonusItemsNormal = value; }
        }

        private int numberBonusItemsVersus;
        public int NumberBonusItemsVersus
        {
            get { return numberBonusItemsVersus; }
            set { numberBonusItemsVersus = value; }
        }

        /// <summary>
        /// The whole file is parsed here, so construction throws on a missing file, malformed XML,
        /// an absent element or a non-numeric count.
        /// </summary>
        public GameConfiguration(string fileName)
        {
            loadConfiguraion(fileName);
        }

        private Dictionary<string, string> conveyor;
        private List<Dictionary<string, string>> pistons;
        private List<Dictionary<string, string>> pushableItems;
        private List<Dictionary<string, string>> bonusItems;
        /// <summary>
        /// One dictionary for all sections, so the keys Menu, Game, GameOver, Piston, RightSound,
        /// WrongSound and Bonus must stay distinct; Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<string, string> sounds;
        
        public Dictionary<string, string> Conveyor
        {
            get { return conveyor; }
        }

        public List<Dictionary<string, string>> Pistons
        {
            get { return pistons; }
        }

        public List<Dictionary<string, string>> PushableItems
        {
            get { return pushableItems; }
        }

        public List<Dictionary<string, string>> BonusItems
        {
            get { return bonusItems; }
        }

        public Dictionary<string, string> Sounds
        {
            get { return sounds; }
        }

        private void loadConfiguraion(string fileName)
        {
            // Fresh collections are created before parsing, so the getters never return null once
            // the constructor has returned.
            conveyor = new Dictionary<string,string>();
            pistons = new List<Dictionary<string, string>>();
            pushableItems = new List<Dictionary<string, string>>();
            bonusItems = new List<Dictionary<string, string>>();
            sounds = new Dictionary<string, string>();

            XDocument document = XDocument.Load(fileName);

            // General
            XElement general = document.Descendants("General").First();
            sounds.Add("Menu", general.Descendants("MenuMusic").First().Value);
            sounds.Add("Game", general.Descendants("GameMusic").First().Value);
            sounds.Add("GameOver", general.Descendants("GameOverMusic").First().Value);

            // Conveyor
            XElement conveyorElement = document.Descendants("Conveyor").First();

            // Descendants searches at any depth, so this takes the first Name under any Texture
            // under any Body inside Conveyor.
            conveyor.Add("TextureNameBody", conveyorElement.Descendants("Body").Descendants("Texture").Descendants("Name").First().Value);
            conveyor.Add("TextureNameSegment", conveyorElement.Descendants("Segment").Descendants("Texture").Descendants("Name").First().Value);

            // Pistons
            XElement pistonsElement = document.Descendants("Pistons").First();
            // This is the first Sound anywhere under Pistons in document order, which could be one
            // nested inside a Piston element.
            sounds.Add("Piston", pistonsElement.Descendants("Sound").First().Value);
            numberPistons = System.Convert.ToInt32(pistonsElement.Descendants("PistonsCount").First().Value);

            // Matches only elements named exactly Piston, not Pistons or PistonsCount; each one
            // yields its type and four texture names.
            var pistonElements = pistonsElement.Descendants("Piston");
            foreach (var pistonElement in pistonElements)
            {
                var piston = new Dictionary<string, string>();

                piston.Add("Type", pistonElement.Descendants("Type").First().Value);
                piston.Add("TextureNameBodyLeft", pistonElement.Descendants("LeftSide").Descendants("Body").Descendants("Name").First().Value);
                piston.Add("TextureNameBarLeft", pistonElement.Descendants("LeftSide").Descendants("Bar").Descendants("Name").First().Value);
                piston.Add("TextureNameBodyRight", pistonElement.Descendants("RightSide").Descendants("Body").Descendants("Name").First().Value);
                piston.Add("TextureNameBarRight", pistonElement.Descendants("RightSide").Descendants("Bar").Descendants("Name").First().Value);

                pistons.Add(piston);
            }

            // PushableItems
            XElement pushableItemElement = document.Descendants("PushableItems").First();
            // Convert.ToInt32 throws FormatException for non-numeric text and OverflowException
            // beyond the int range.
            numberPushableItems = System.Convert.ToInt32(pushableItemElement.Descendants("PushableItemsCount").First().Value);
            sounds.Add("RightSound", pushableItemElement.Descendants("RightSound").First().Value);
            sounds.Add("WrongSound", pushableItemElement.Descendants("WrongSound").First().Value);

            var pushableItemTypeElements = pushableItemElement.Descendants("Item");
            foreach (var pushItemTypeElement in pushableItemTypeElements)
            {
                var pushableItem = new Dictionary<string, string>();

                pushableItem.Add("Type", pushItemTypeElement.Descendants("Type").First().Value);
                pushableItem.Add("Points", pushItemTypeElement.Descendants("Points").First().Value);
                pushableItem.Add("TextureName", pushItemTypeElement.Descendants("Texture").Descendants("Name").First().Value);

                pushableItems.Add(pushableItem);
            }

            // BonusItems
            XElement bonusItemElement = document.Descendants("BonusItems").First();
            numberBonusItemsNormal = 0;
            numberBonusItemsVersus = 0;
            sounds.Add("Bonus", bonusItemElement.Descendants("Sound").First().Value);

            var bonusItemTypeElements = bonusItemElement.Descendants("Item");
            foreach (var bonusItemTypeElement in bonusItemTypeElements)
            {
                var bonusItem = new Dictionary<string, string>();

                bonusItem.Add("Type", bonusItemTypeElement.Descendants("Type").First().Value);
                bonusItem.Add("Mode", bonusItemTypeElement.Descendants("Mode").First().Value);
                bonusItem.Add("TextureName", bonusItemTypeElement.Descendants("Texture").Descendants("Name").First().Value);

                bonusItems.Add(bonusItem);
            }
            // Orders by Mode with culture-sensitive string.CompareTo, so "Normal" entries come
            // before "Versus" ones. List.Sort is not stable, so items sharing a Mode may lose
            // their file order. Example: modes Versus, Normal, Normal become Normal, Normal,
            // Versus.
            bonusItems.Sort(delegate(Dictionary<string, string> bi1, Dictionary<string, string> bi2)
            {
                return bi1["Mode"].CompareTo(bi2["Mode"]);
            });
            
            // Example: the sorted list Normal, Normal, Versus ends with numberBonusItemsNormal 2
            // and numberBonusItemsVersus 1; a Mode spelled "normal" would count as versus.
            foreach (Dictionary<string, string> bonusItem in bonusItems)
            {
                if (bonusItem["Mode"].Equals("Normal"))
                    numberBonusItemsNormal++;
                else
                    numberBonusItemsVersus++;
            }
        }
    }
}
