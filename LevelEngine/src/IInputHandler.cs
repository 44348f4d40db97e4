/*
 * Gives input code one place to read the keyboard handler, each gamepad's state and the button
 * handler.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public interface IInputHandler
    {
        KeyboardHandler KeyboardState { get; }
        GamePadState[] GamePads { get; }
        ButtonHandler ButtonHandler { get; }
    }
}
