using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class DamageOverTime : Wall
    {
        /// <summary>
        /// An animation.
        /// </summary>
        public FrameAnimation anim;
        /// <summary>
        /// How much damage to deal per frame.
        /// </summary>
        /// <remarks>
        /// Note that you can deal decimal damage, so you can do less than 1 damage per frame.
        /// </remarks>
        public float DoT;
        /// <param name="position">Where to position the rectangle. DoTs are cemented in one place so velocity doesn't exist.</param>
        /// <param name="damagePerFrame">How much damage the player is dealt per frame.</param>
        public DamageOverTime(Vector2 position, float damagePerFrame)
        {
            // The footprint is always a 64x64 tile at the given position, whatever the texture's
            // size.
            rect = new Rectangle((int)position.X, (int)position.Y, 64, 64);
            DoT = damagePerFrame;
            shootThrough = true;
        }
        /// <summary>
        /// Overload that accepts a sprite.
        /// </summary>
        public DamageOverTime(Vector2 position, float damagePerFrame, Texture2D animSheet, FrameAnimation frameAnim)
        {
            rect = new Rectangle((int)position.X, (int)position.Y, 64, 64);
            this.position = position;
            DoT = damagePerFrame;
            shootThrough = true;
            texture = animSheet;
            anim = frameAnim;
            // This replaces whatever frame rate the passed animation was given.
            anim.FramesPerSecond = 8;
        }
        /// <summary>
        /// Updates the animation, holding on every third frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Update is skipped whenever CurrentFrame % 3 == 2. Nothing else here changes the
            // frame, so once, for example, frame 2 is reached it stays there.
            if (anim.CurrentFrame % 3 != 2)
            {
                anim.Update(gameTime);
            }
        }
        /// <summary>
        /// Draws the current frame of the animation.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // This needs the sprite constructor, because the other one leaves texture and anim
            // unassigned. The frame is stretched to fit rect.
            spriteBatch.Draw(texture, rect, anim.CurrentRect, Color.White);
        }
    }
}
