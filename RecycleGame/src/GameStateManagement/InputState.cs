using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once a frame and keeps the previous frame's states,
    /// so that a press can be told from a held key or button.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        /// <summary>
        /// Set once a gamepad has been seen, so that unplugging it can pause the game.
        /// </summary>
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // One keyboard serves every player index.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;
            }
        }

        /// <summary>
        /// Checks the controlling player only, or every player when it is null; playerIndex tells
        /// who pressed.
        /// </summary>
        public bool IsKeyPressed(Keys key, PlayerIndex? controllingPlayer, bool newPressOnly, out PlayerIndex playerIndex)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (controllingPlayer.HasValue && (int)controllingPlayer.Value != i)
                    continue;
                playerIndex = (PlayerIndex)i;
                if (CurrentKeyboardStates[i].IsKeyDown(key) && (!newPressOnly || LastKeyboardStates[i].IsKeyUp(key)))
                    return true;
            }
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        public bool IsButtonPressed(Buttons button, PlayerIndex? controllingPlayer, bool newPressOnly, out PlayerIndex playerIndex)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (controllingPlayer.HasValue && (int)controllingPlayer.Value != i)
                    continue;
                playerIndex = (PlayerIndex)i;
                if (CurrentGamePadStates[i].IsButtonDown(button) && (!newPressOnly || LastGamePadStates[i].IsButtonUp(button)))
                    return true;
            }
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }
    }
}
