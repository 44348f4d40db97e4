/*
 * Game component that registers itself as the IInputHandler service when it is constructed. On
 * every Update it refreshes one keyboard handler and one gamepad button handler, which callers
 * read through its properties. PreviousExitGesture is true when either the given player's Back
 * button or the Escape key reports a press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class InputHandler : GameComponent, IInputHandler
    {
        KeyboardHandler keyboard;
        ButtonHandler gamePadHandler = new ButtonHandler();


        public InputHandler(Game game) : base(game)
        {
            game.Services.AddService(typeof(IInputHandler), this);
            keyboard = new KeyboardHandler();
            
        }

        

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Both handlers advance only here, once per Update of this component, before the base
            // update runs.
            keyboard.Update();
            gamePadHandler.Update();
            base.Update(gameTime);
        }


        public KeyboardHandler KeyboardState
        {
            get { return keyboard; }
        }

        public ButtonHandler ButtonHandler
        {
            get { return gamePadHandler; }
        }

        public GamePadState[] GamePads
        {
            get { return gamePadHandler.GamePads; }
        }

        public bool PreviousExitGesture(int playerIndex)
        {
            return gamePadHandler.WasButtonPressed(playerIndex, Buttons.Back) || keyboard.WasKeyPressed(Keys.Escape);
        }

    }








}
