/*
 * Draws a particle that closes in on a BlackHole. At creation it picks a random direction and a
 * distance of 128 to 255 pixels; over its life it is drawn closer to the hole's current centre
 * while it fades in and shrinks. Update only counts lifeLeft down and clears alive at zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class ReverseParticle
    {
        public bool alive = true;

        private Texture2D texture;
        private BlackHole target;
        private Vector2 offset;
        private int life, lifeLeft;

        public ReverseParticle(Texture2D texture, BlackHole target, int life)
        {
            this.texture = texture;
            this.target = target;
            this.life = lifeLeft = life;
            offset = Ordnance.PolarToRect(Ordnance.random.Next(360), 128 + Ordnance.random.Next(128));
        }

        public void Update()
        {
            lifeLeft--;
            if (lifeLeft <= 0)
                alive = false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            float left = (float)lifeLeft / life;
            // left runs from 1 to 0: with life 20 and lifeLeft 10 the particle sits halfway in, at
            // alpha 0.5 and scale 0.25.
            spriteBatch.Draw(texture, target.center + offset * left, null, new Color(new Color(128, 128, 200), 1 - left), 0,
                new Vector2(texture.Width / 2f, texture.Height / 2f), 0.5f * left, SpriteEffects.None, 0);
        }
    }
}
