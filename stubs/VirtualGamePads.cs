// Stand-in for the gamepads, a device: four virtual SDL game controllers, which MonoGame reports connected.
// Keys that the game never reads press the first one's buttons (see README).
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Stubs
{
    public class VirtualGamePads : GameComponent
    {
        const string SDL = "libSDL2-2.0.so.0";
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        // SDL button order: A, B, X, Y, Back, Guide, Start, LeftStick, RightStick, LB, RB, DPad up, down, left, right
        public static readonly Keys[] ButtonKeys = { Keys.Space, Keys.C, Keys.V, Keys.Y, Keys.Q, Keys.None, Keys.Tab, Keys.None, Keys.None,
            Keys.R, Keys.T, Keys.I, Keys.M, Keys.J, Keys.O };

        public IntPtr[] Joysticks = new IntPtr[4];
        KeyboardState prevKeys;

        public VirtualGamePads(Game game)
            : base(game)
        {
            for (int i = 0; i < Joysticks.Length; i++)
                Joysticks[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
        }

        public void SetButton(int pad, int button, bool down)
        {
            SDL_JoystickSetVirtualButton(Joysticks[pad], button, (byte)(down ? 1 : 0));
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            for (int b = 0; b < ButtonKeys.Length; b++)
            {
                if (ButtonKeys[b] != Keys.None && keys.IsKeyDown(ButtonKeys[b]) != prevKeys.IsKeyDown(ButtonKeys[b]))
                    SetButton(0, b, keys.IsKeyDown(ButtonKeys[b]));
            }
            prevKeys = keys;
        }
    }
}
