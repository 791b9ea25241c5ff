/*
 * Carries the player index that triggered an event, as the Selected handlers in OptionsScreen
 * receive it. The index is set only in the constructor and is read-only afterward.
 */
using System;
using Microsoft.Xna.Framework;

namespace RecycleGame
{
    /// <summary>
    /// Custom EventArgs which includes the PlayerIndex of the player who triggered the event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
