/*
 * An enemy type that adds nothing of its own and behaves exactly as Enemy does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace LevelEngine
{
    public class Crystal : Enemy
    {
    }
}
