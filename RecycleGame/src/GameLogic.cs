/*
 * Applies one player's round rules to the objects that player owns: spawning items, raising
 * difficulty as the score grows, resolving bonus items and piston hits, and ordering sprites for
 * drawing. Every method works on the Player passed in. The class itself keeps only a status
 * message and its timer, which the methods overwrite and reset to 2.5 whenever they report
 * something. A push flows from ActivePistonsUpdate into RecycleItem, which uses Collision to find
 * the item at the bar, scores it, sends it off the belt and clears the push.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using RecycleGame.Sprites;
using RecycleGame.Languages;
using GameStateManagement;

namespace RecycleGame
{
    class GameLogic
    {
        private string message;
        private float messageTimer;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public float MessageTimer
        {
            get { return messageTimer; }
            set { messageTimer = value; }
        }

        public GameLogic()
        {
            message = "";
            messageTimer = 2.5f;
        }

        /// <summary>
        /// Adds one item once the timer reaches half of TargetTime, or at once when the belt is
        /// empty, and returns true only when it added one. Example: with TargetTime 4, a timer of 2
        /// or more adds an item.
        /// </summary>
        public bool NextItemUpdate(Player player, float timer)
        {
            if (timer >= player.Difficulty.TargetTime/2 || player.ItemsController.Items.Count == 0)
            {
                player.ItemsController.AddItem();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fires when the score reaches ScoreToIncreaseSpeed times SpeedLevel, the SpeedIncreased
        /// flag is clear and TargetTime is still above MinTargetTime. The flag keeps one threshold
        /// from firing every frame. Example: threshold 100 at level 2 fires at a score of 200 or
        /// more.
        /// </summary>
        public void SpeedDifficultyUpdate(Player player)
        {
            if (player.Score >= player.Difficulty.ScoreToIncreaseSpeed * player.Difficulty.SpeedLevel && !player.Difficulty.SpeedIncreased && player.Difficulty.TargetTime > player.Difficulty.MinTargetTime)
            {
                player.Difficulty.IncreaseSpeedLevel();
                player.Difficulty.SpeedIncreased = true;
                player.ItemsController.IncreaseSpeed();
                player.ConveyorController.IncreaseSpeed();
                message = Strings.SpeedIncrease;
                messageTimer = 2.5f;
            }
            else if (player.Score != player.Difficulty.ScoreToIncreaseSpeed * player.Difficulty.SpeedLevel)
            {
                // The flag stays set only while the score sits exactly on the product computed
                // with the current level; any other score clears it.
                player.Difficulty.SpeedIncreased = false;
            }
        }

        public void MoreItemsDifficultyUpdate(Player player)
        {
            // Uses the same scheme as the speed step but has no limit check, and only the level,
            // flag and message change.
            if (player.Score >= player.Difficulty.ScoreToIncludeMoreItems * player.Difficulty.MoreItemsLevel && !player.Difficulty.MoreItems)
            {
                player.Difficulty.IncreaseMoreItemsLevel();
                player.Difficulty.MoreItems = true;
                message = Strings.MoreItems;
                messageTimer = 2.5f;
            }
            else if (player.Score < player.Difficulty.ScoreToIncludeMoreItems * player.Difficulty.MoreItemsLevel)
            {
                // Here the flag clears only when the score drops below the current threshold, not
                // whenever the score differs from it.
                player.Difficulty.MoreItems = false;
            }
        }

        /// <summary>
        /// forceSwap bypasses both the threshold and the Randomized flag, so the pistons are
        /// reshuffled, the level advanced and the message set on demand.
        /// </summary>
        public void PistonsSwapDifficultyUpdate(Player player, bool forceSwap)
        {
            if ((player.Score >= player.Difficulty.ScoreToSwapPistons * player.Difficulty.RandomeLevel && !player.Difficulty.Randomized) || forceSwap)
            {
                player.Difficulty.IncreaseRandomLevel();
                player.Difficulty.Randomized = true;
                player.PistonsController.Randomize();
                message = Strings.PistonSwap;
                messageTimer = 2.5f;
            }
            else if (player.Score != player.Difficulty.ScoreToSwapPistons * player.Difficulty.RandomeLevel)
            {
                player.Difficulty.Randomized = false;
            }
        }

        public void ControlSwapDifficultyUpdate(Player player)
        {
            if (player.Score >= player.Difficulty.ScoreToSwapControls * player.Difficulty.ControlSwapLevel && !player.Difficulty.ControlsSwapped)
            {
                player.Difficulty.IncreaseControlsSwappedLevel();
                player.Difficulty.ControlsSwapped = true;
                player.PistonsController.ChangeControllingPlayer();
                message = Strings.ControlSwap;
                messageTimer = 2.5f;
            }
            else if (player.Score != player.Difficulty.ScoreToSwapControls * player.Difficulty.ControlSwapLevel)
            {
                player.Difficulty.ControlsSwapped = false;
            }
        }

        public void RandomizeControls(Player player)
        {
            player.PistonsController.SwapControls();
            message = Strings.ControlSwap;
            messageTimer = 2.5f;
        }

        /// <summary>
        /// Collects container bottoms, items, and each piston's bar and body into a new list sorted
        /// by ascending Y, so drawing in list order paints lower sprites over higher ones.
        /// List.Sort is unstable, so sprites with equal Y values keep no set order.
        /// </summary>
        public List<Sprite> SortSprites(Player player)
        {
            List<Sprite> returnList = new List<Sprite>();
            List<Sprite> pistonSprites = new List<Sprite>();
            foreach (Piston piston in player.PistonsController.Pistons)
            {
                pistonSprites.Add(piston.Bar);
                pistonSprites.Add(piston.Body);
            }
            List<Sprite> containerSprites = new List<Sprite>();
            foreach (ItemContainer container in player.ContainersController.Containers)
            {
                containerSprites.Add(container.ContainerBottom);
            }
            returnList.AddRange(containerSprites);
            returnList.AddRange(player.ItemsController.Items);
            returnList.AddRange(pistonSprites);

            returnList.Sort(delegate(Sprite s1, Sprite s2)
            {
                float f = s1.Position.Y;
                return f.CompareTo(s2.Position.Y);
            });

            return returnList;
        }

        /// <summary>
        /// Acts on the first item whose runtime type is exactly BonusItem and returns None if there
        /// is none. That item is always removed and its sound played, even when its Type matches no
        /// case; that case also returns None.
        /// </summary>
        public GameVariables.BonusType ActivateBonusItem(Player player)
        {
            List<Item> itemList = player.ItemsController.Items;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].GetType() == typeof(BonusItem))
                {
                    GameVariables.BonusType type = GameVariables.BonusType.None;
                    if (((BonusItem)itemList[i]).Type.Equals("ExtraCredit"))
                    {
                        player.Credits += 1;
                        message = "+1 " + Strings.Credits;
                        messageTimer = 2.5f;
                        type = GameVariables.BonusType.ExtraCredit;
                    }
                    if (((BonusItem)itemList[i]).Type.Equals("DecreaseSpeed"))
                    {
                        // At MaxTargetTime nothing slows down, yet the message and the SlowDown
                        // type are still produced.
                        if (player.Difficulty.TargetTime < player.Difficulty.MaxTargetTime)
                        {
                            player.Difficulty.TargetTime += player.Difficulty.TimeInterval;
                            player.ItemsController.DecreaseSpeed();
                            player.ConveyorController.DecreaseSpeed();
                        }
                        message = Strings.SlowDown;
                        messageTimer = 2.5f;
                        type = GameVariables.BonusType.SlowDown;
                    }
                    if (((BonusItem)itemList[i]).Type.Equals("DoublePoints"))
                    {
                        player.ItemsController.StartDoublePoints();
                        message = Strings.DoublePoints;
                        messageTimer = 2.5f;
                        type = GameVariables.BonusType.DoublePoints;
                    }
                    // These two cases only report the bonus; the reshuffle itself is left to the
                    // caller.
                    if (((BonusItem)itemList[i]).Type.Equals("RandomizeControls"))
                    {
                        message = Strings.RandomizeControls;
                        messageTimer = 2.5f;
                        type = GameVariables.BonusType.RandomizeControls;
                    }
                    if (((BonusItem) itemList[i]).Type.Equals("RandomizePistons"))
                    {
                        message = Strings.RandomizePistons;
                        messageTimer = 2.5f;
                        type = GameVariables.BonusType.RandomizePistons;
                    }
                    ((BonusItem)itemList[i]).Sound.Play();
                    itemList.Remove(itemList[i]);
                    return type;
                }
            }
            return GameVariables.BonusType.None;
        }

        /// <summary>
        /// Drops pistons that have stopped pushing and returns RecycleItem's result for the first
        /// piston still pushing, so later pushing pistons wait for a later call. Returns false when
        /// none is pushing. The post-decrement keeps i on the slot that a removal shifts the next
        /// piston into.
        /// </summary>
        public bool ActivePistonsUpdate(Player player)
        {
            for (int i = 0; i < player.ActivePistons.Count; i++)
            {
                 if (!player.ActivePistons[i].Push)
                    player.ActivePistons.Remove(player.ActivePistons[i--]);
                else
                    return RecycleItem(player, player.ActivePistons[i]);
            }
            return false;
        }

        /// <summary>
        /// Scores the first PushableItem (exact type) touching the bar and ends the push. Returns
        /// false if no item touches, so the bar keeps extending.
        /// </summary>
        public bool RecycleItem(Player player, Piston piston)
        {
            List<Item> itemList = player.ItemsController.Items;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].GetType() == typeof(PushableItem) && Collision(itemList[i], piston.Bar, piston.Orientation))
                {
                    if (itemList[i].Type.Equals(piston.Type))
                    {
                        // With DoublePoints the points are added again below. Example: a 5-point
                        // item adds 10 and the message shows +10.
                        player.Score += ((PushableItem)itemList[i]).Points;
                        message = "+" + ((PushableItem)itemList[i]).Points + " " + Strings.Points;
                        if (player.ItemsController.DoublePoints)
                        {
                            player.Score += ((PushableItem)itemList[i]).Points;
                            message = "+" + ((PushableItem)itemList[i]).Points * 2 + " " + Strings.Points;
                        }
                        player.Statistics[piston.Type] += 1;
                        messageTimer = 2.5f;
                        ((PushableItem)itemList[i]).RightSound.Play();
                    }
                    else
                    {
                        // A type mismatch costs one credit and counts under the Fail statistic.
                        player.Credits -= 1;
                        ((PushableItem)itemList[i]).WrongSound.Play();
                        message = "-1 " + Strings.Credits;
                        messageTimer = 2.5f;
                        player.Statistics["Fail"] += 1;
                    }
                    
                    // The item leaves away from the piston: a Left piston extends toward +X in
                    // Piston.Update and sends the item Right.
                    if (piston.Orientation == Piston.PusherOrientation.Left)
                    {
                        itemList[i].Direction = Item.DirectionEnum.Right;
                    }
                    else
                        itemList[i].Direction = Item.DirectionEnum.Left;

                    // Clearing Push makes Piston.Update retract the bar and lets
                    // ActivePistonsUpdate drop this piston on its next pass.
                    piston.Push = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Positions are taken as sprite centres, with extents of half the scaled texture size;
        /// only s1's centre is tested against s2's vertical span.
        /// </summary>
        public bool Collision(Sprite s1, Sprite s2, Piston.PusherOrientation orientation)
        {
            bool collisionY = ((s1.Position.Y <= s2.Position.Y + s2.Texture.Height * s2.Scale.Y/2 && s1.Position.Y >= s2.Position.Y - s2.Texture.Height * s2.Scale.Y/2)) || ((s1.Position.Y <= s2.Position.Y + s2.Texture.Height * s2.Scale.Y/2 && s1.Position.Y >= s2.Position.Y - s2.Texture.Height * s2.Scale.Y/2));
            // The test is one-sided by facing: Right needs s1's right edge at or past s2's left
            // edge, and Left needs s1's left edge at or before s2's right edge. Example: a bar at
            // X 500 with width 40 has left edge 480; an item at X 470 with width 30 reaches 485,
            // so it collides.
            bool collisionX = orientation == Piston.PusherOrientation.Right ? s1.Position.X + s1.Texture.Width * s1.Scale.X/2 >= s2.Position.X - s2.Texture.Width * s2.Scale.X/2 : s1.Position.X - s1.Texture.Width * s1.Scale.X / 2 <= s2.Position.X + s2.Texture.Width * s2.Scale.X / 2;
            return (collisionY && collisionX);
        }

        /// <summary>
        /// Draws four border strips, then a 35% WhiteSmoke fill inset by the border thickness. It
        /// only issues Draw calls, so the sprite batch must already be begun.
        /// </summary>
        public void DrawMessageArea(ScreenManager screenManager, Rectangle rectangleToDraw, int thicknessOfBorder, Color borderColor)
        {
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            Texture2D rectangleTexture = screenManager.BlankTexture; // the screen manager's white pixel

            spriteBatch.Draw(rectangleTexture, new Rectangle(rectangleToDraw.X, rectangleToDraw.Y, rectangleToDraw.Width, thicknessOfBorder), borderColor); // Top line
            spriteBatch.Draw(rectangleTexture, new Rectangle(rectangleToDraw.X, rectangleToDraw.Y, thicknessOfBorder, rectangleToDraw.Height), borderColor); // Left line
            spriteBatch.Draw(rectangleTexture, new Rectangle((rectangleToDraw.X + rectangleToDraw.Width - thicknessOfBorder), rectangleToDraw.Y, thicknessOfBorder, rectangleToDraw.Height), borderColor); // Right line
            spriteBatch.Draw(rectangleTexture, new Rectangle(rectangleToDraw.X, rectangleToDraw.Y + rectangleToDraw.Height - thicknessOfBorder, rectangleToDraw.Width, thicknessOfBorder), borderColor); // Bottom line

            spriteBatch.Draw(rectangleTexture, new Rectangle(rectangleToDraw.X + thicknessOfBorder, rectangleToDraw.Y + thicknessOfBorder, rectangleToDraw.Width - (thicknessOfBorder * 2), (rectangleToDraw.Height - (thicknessOfBorder * 2))), Color.WhiteSmoke * 0.35f); // Fill color
        }
    }
}
