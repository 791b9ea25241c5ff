/*
 * Builds a pushable item by picking a random entry from the current language's configuration, then
 * loading that entry's texture, point value and type. The pool grows with the difficulty's
 * MoreItemsLevel times the piston count and is capped at the configured number of pushable items.
 * The right and wrong sounds are not set here, so callers assign them.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RecycleGame.Configuration;

namespace RecycleGame.Sprites
{
    class PushableItem : Item
    {
        #region Fields

        private long points;
        private Microsoft.Xna.Framework.Audio.SoundEffectInstance rightSound;
        private Microsoft.Xna.Framework.Audio.SoundEffectInstance wrongSound;

        #endregion Fields

        #region Properties

        public long Points
        {
            get { return points; }
            set { points = value; }
        }

        public Microsoft.Xna.Framework.Audio.SoundEffectInstance RightSound
        {
            get { return rightSound; }
            set { rightSound = value; }
        }

        public Microsoft.Xna.Framework.Audio.SoundEffectInstance WrongSound
        {
            get { return wrongSound; }
            set { wrongSound = value; }
        }

        #endregion Properties

        #region Constructor

        public PushableItem(Microsoft.Xna.Framework.Content.ContentManager content, Difficulty difficulty)
        {
            GameVariables gVars = GameVariables.Instance;
            GameConfiguration configuration = gVars.Configuration[gVars.Language];

            int range = 0;

            // For example, MoreItemsLevel 2 with 3 pistons and 10 items gives range 6, while 20
            // pistons would cap it at 10.
            if (difficulty.MoreItemsLevel * configuration.NumberPistons <=
                        configuration.NumberPushableItems)
                range = difficulty.MoreItemsLevel * configuration.NumberPistons;
            else
                range = configuration.NumberPushableItems;

            // The upper bound is exclusive, so index runs from 0 to range minus 1.
            int index = gVars.RandomGenerator.Next(0, range);
            Texture = content.Load<Texture2D>(configuration.PushableItems[index]["TextureName"]);
            // The value goes through Convert.ToInt32, so it is limited to int range even though
            // the field is a long.
            this.points = Convert.ToInt32(configuration.PushableItems[index]["Points"]);
            this.Type = configuration.PushableItems[index]["Type"];
        }

        #endregion Constructor
    }
}
