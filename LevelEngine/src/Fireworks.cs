/*
 * Moves a simple point projectile: each Update adds the velocity to the center, then adds 0.5
 * downward to the velocity and counts lifeLeft down by one.
 */
using Microsoft.Xna.Framework;

namespace LevelEngine
{
    public class Fireworks
    {
        public Vector2 center;
        public int lifeLeft;

        private Vector2 velocity;

        public Fireworks(float x, float y, Vector2 velocity, int lifeLeft)
        {
            center.X = x;
            center.Y = y;
            this.velocity = velocity;
            this.lifeLeft = lifeLeft;
        }

        public void Update()
        {
            center += velocity;
            velocity.Y += 0.5f;
            lifeLeft--;
        }
    }
}
