/*
 * Keeps the current and previous GamePad state for four pads, so callers can tell a held button
 * from one that was just pressed. Update must run once per frame before any queries: it moves the
 * current states into the previous slots and then polls each pad.
 */
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class ButtonHandler
    {
        public GamePadState[] prevGamePadsState = new GamePadState[4];
        GamePadState[] gamePadsState = new GamePadState[4];

        public GamePadState[] GamePads
        {
            get { return gamePadsState; }
        }

        public bool IsButtonPressed(int playerIndex, Buttons button)
        {
            return gamePadsState[playerIndex].IsButtonDown(button);
        }

        public bool WasButtonPressed(int playerIndex, Buttons button)
        {
            // True only on the first update the button is down.
            return gamePadsState[playerIndex].IsButtonDown(button) && prevGamePadsState[playerIndex].IsButtonUp(button);
        }

        public void Update()
        {
            for (int i = 0; i < 4; i++)
            {
                prevGamePadsState[i] = gamePadsState[i];
                gamePadsState[i] = GamePad.GetState(i);
            }
        }
    }
}
