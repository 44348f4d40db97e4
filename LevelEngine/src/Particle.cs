/*
 * Runs a short-lived sprite particle that is set up through one of several reset overloads, then
 * stepped and drawn. Each overload passes its arguments to the full reset, which scatters the
 * start point, picks a velocity within an angle cone and seeds rotation. The shorter overloads fix
 * some arguments or change scale and rotation afterward. Update applies gravity and spin each
 * frame, and Draw fades the colour as lifeLeft runs down.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Particle
    {
        public int lifeLeft;
        public bool additive, behindCollison, envir;

        private Texture2D texture;
        private Vector2 position, velocity, scale, origin;
        private Color color;
        private int maxLife;
        private float alpha, gravity, rotation, rotationRate;

        private static Random random = new Random();

        public void reset(Texture2D texture, float x, float y, Color color, int distFromOrigin, int maxLife, int speed, float moveAngle, int angleWidth, float alpha, float scale, float gravity, bool additive, float rotationRate, bool resetRotation, bool behindCollision)
        {
            this.texture = texture;
            origin.X = texture.Width / 2f;
            origin.Y = texture.Height / 2f;
            // The start point is scattered in a random direction up to distFromOrigin pixels from
            // (x, y).
            position = new Vector2(x, y) + Ordnance.PolarToRect(random.Next(360), (float)random.NextDouble() * distFromOrigin);
            // The direction is drawn uniformly from a cone of angleWidth centred on moveAngle:
            // moveAngle 90 with width 30 gives 75 up to 105.
            velocity = Ordnance.PolarToRect(moveAngle - angleWidth / 2f + (float)random.NextDouble() * angleWidth, speed);
            this.color = color;
            this.maxLife = lifeLeft = maxLife;
            this.alpha = alpha;
            this.scale = new Vector2(scale);
            this.gravity = gravity;
            this.additive = additive;
            this.rotationRate = rotationRate;
            // resetRotation starts the sprite at 0; otherwise it starts at a random angle up to a
            // full turn in radians.
            rotation = resetRotation ? 0 : (float)(random.NextDouble() * MathHelper.TwoPi);
            behindCollison = behindCollision;
            envir = false;
        }
        /// <summary>
        /// Sets a per-axis scale, lines rotation up with moveAngle converted from degrees to
        /// radians, and marks the particle as envir; this kind never spins or blends additively.
        /// </summary>
        public void reset(Texture2D texture, float x, float y, Color color, int distFromOrigin, int maxLife, int speed, float moveAngle, int angleWidth, float alpha, Vector2 scale, float gravity)
        {
            reset(texture, x, y, color, distFromOrigin, maxLife, speed, moveAngle, angleWidth, alpha, 1, gravity, false, 0, true, false);
            this.scale = scale;
            rotation = MathHelper.ToRadians(moveAngle);
            envir = true;
        }
        /// <summary>
        /// With angleWidth 360 the particle may move in any direction.
        /// </summary>
        public void reset(Texture2D texture, float x, float y, Color color, int distFromOrigin, int maxLife, int speed, float alpha, float scale, float gravity, float rotationRate, bool additive)
        {
            reset(texture, x, y, color, distFromOrigin, maxLife, speed, 0, 360, alpha, scale, gravity, additive, rotationRate, false, false);
        }
        public void reset(Texture2D texture, float x, float y, Color color, int distFromOrigin, int maxLife, int speed, float alpha, float scale, float gravity, bool additive)
        {
            reset(texture, x, y, color, distFromOrigin, maxLife, speed, 0, 360, alpha, scale, gravity, additive, 0, false, false);
        }
        public void resetSpark(float x, float y, float length, Color color)
        {
            // A spark lives 6 to 11 updates and moves a quarter of its length per update: length
            // 40 gives speed 10 and a 10 by 2 scale.
            reset(Engine.sprPixel, x, y, color, 0, 6 + random.Next(6), (int)(length / 4), 0, 360, 1, 1, 0.5f, true, 0, true, false);
            scale = new Vector2(length / 4, 2);
            // The streak is turned to lie along its random direction of travel.
            rotation = (float)Math.Atan2(velocity.Y, velocity.X);
        }

        public void Update(GameTime gameTime)
        {
            velocity.Y += gravity;
            position += velocity;
            rotation += rotationRate;
            lifeLeft--;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Alpha falls linearly with remaining life: alpha 1, maxLife 20 and lifeLeft 5 draw at
            // 0.25, and the clamp keeps a starting alpha above 1 at fully opaque.
            spriteBatch.Draw(texture, position, null, new Color(color, MathHelper.Clamp(alpha * lifeLeft / maxLife, 0, 1)), rotation, origin, scale, SpriteEffects.None, 0);
        }
    }
}
