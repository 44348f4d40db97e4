/*
 * Keeps two keyboard snapshots so a fresh press can be told from a held key. Update must run once
 * per frame before any query; it shifts the current snapshot into the previous one, so
 * WasKeyPressed is true only on the first frame a key is down.
 */
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class KeyboardHandler
    {
        KeyboardState prevKeyboardState;
        KeyboardState keyboardState;

        public bool IsKeyDown(Keys key)
        {
            return keyboardState.IsKeyDown(key);
        }

        public bool IsHoldingKey(Keys key)
        {
            return keyboardState.IsKeyDown(key) && prevKeyboardState.IsKeyDown(key);
        }

        public bool WasKeyPressed(Keys key)
        {
            return keyboardState.IsKeyDown(key) && prevKeyboardState.IsKeyUp(key);
        }

        public void Update()
        {
            prevKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();
        }
    }
}
