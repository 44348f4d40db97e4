/*
 * Declares an Enemy subclass with an empty constructor and no behaviour of its own.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace LevelEngine
{
    public class Tetris : Enemy
    {
        public Tetris() { }

    }
}
