/*
 * Enemy subclass with an empty constructor and no members of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class MarioVirus : Enemy
    {
        public MarioVirus()
        {}
    }
}
