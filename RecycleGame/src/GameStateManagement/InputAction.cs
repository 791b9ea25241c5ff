/*
 * Bundles gamepad buttons and keyboard keys into one action and asks InputState whether any of
 * them fired, for the controlling player or for any player when none is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// A set of buttons and keys that trigger one action, either on a new press or while held.
    /// </summary>
    public class InputAction
    {
        private readonly Buttons[] buttons;
        private readonly bool newPressOnly;

        public readonly Keys[] Keys;

        public InputAction(Buttons[] buttons, Keys[] keys, bool newPressOnly)
        {
            this.buttons = buttons ?? new Buttons[0];
            this.Keys = keys ?? new Keys[0];
            this.newPressOnly = newPressOnly;
        }

        /// <summary>
        /// Buttons are tried before keys and the first hit wins, with its player returned in
        /// player; with no hit, player falls back to the controlling player or PlayerIndex.One.
        /// </summary>
        public bool Evaluate(InputState state, PlayerIndex? controllingPlayer, out PlayerIndex player)
        {
            foreach (Buttons button in buttons)
            {
                if (state.IsButtonPressed(button, controllingPlayer, newPressOnly, out player))
                    return true;
            }
            foreach (Keys key in Keys)
            {
                if (state.IsKeyPressed(key, controllingPlayer, newPressOnly, out player))
                    return true;
            }
            player = controllingPlayer ?? PlayerIndex.One;
            return false;
        }
    }
}
