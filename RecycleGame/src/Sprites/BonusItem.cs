/*
 * Creates a bonus item whose texture and type are picked at random from the current language's
 * bonus item list.
 */
using System;
using RecycleGame.Configuration;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace RecycleGame.Sprites
{
    class BonusItem : Item
    {
        private SoundEffectInstance sound;

        public SoundEffectInstance Sound
        {
            get { return sound; }
            set { sound = value; }
        }

        public BonusItem(ContentManager content) : base()
        {
            GameVariables gameVariables = GameVariables.Instance;
            RecycleGame.Configuration.GameConfiguration gameConfiguration = gameVariables.Configuration[gameVariables.Language];

            // The upper bound is exclusive: outside Versus only the first NumberBonusItemsNormal
            // entries can be picked, while Versus also allows the next NumberBonusItemsVersus
            // entries.
            int bonusIndex = gameVariables.RandomGenerator.Next(0, gameVariables.Mode != GameVariables.GameMode.Versus ? gameConfiguration.NumberBonusItemsNormal : gameConfiguration.NumberBonusItemsVersus + gameConfiguration.NumberBonusItemsNormal);

            Texture = content.Load<Texture2D>(gameConfiguration.BonusItems[bonusIndex]["TextureName"]);
            Type = gameConfiguration.BonusItems[bonusIndex]["Type"];
        }
    }
}
