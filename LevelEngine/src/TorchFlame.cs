/*
 * Stores where a torch flame sits and whether it is the big variant; it has no behavior of its
 * own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace LevelEngine
{
    public class TorchFlame
    {
        public Vector2 position;
        public bool bigFlame;

        public TorchFlame(int X, int Y, bool bigFlame)
        {
            position.X = X;
            position.Y = Y;
            this.bigFlame = bigFlame;
        }
    }
}
