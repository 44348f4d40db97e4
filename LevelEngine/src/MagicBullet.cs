/*
 * Flies a player bullet in a straight line with no gravity and a 16-pixel square hitbox centred on
 * its position. Reset rewrites all fields so an instance can be started again. Update moves it one
 * velocity step, re-tints it, and ends it only when it leaves the screen, since it has no range
 * limit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class MagicBullet : Ordnance
    {
        public MagicBullet(Texture2D sprite, Player player, float angle, float speed, float damage)
        {
            Reset(sprite, player, angle, speed, damage);
        }
        public void Reset(Texture2D sprite, Player player, float angle, float speed, float damage)
        {
            this.sprite = sprite;
            this.player = player;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            center = player.bulletStart;
            velocity.X = Cos(angle, speed);
            velocity.Y = Sin(angle, speed);
            this.damage = damage;
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X - 8, (int)center.Y - 8, 16, 16);
            origin = Origin.player;
            gravity = Vector2.Zero;
            alive = true;
        }

        public override void Update(Rectangle screenDimensions)
        {
            velocity += gravity;
            center += velocity;
            UpdateRects();
            // A fresh random blend between magenta and cyan is picked on every update, so the shot
            // flickers.
            color = Color.Lerp(Color.Magenta, Color.Cyan, (float)random.NextDouble());
            if (!InRange(screenDimensions))
                alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn at half size around the texture's centre, using the size stored at Reset.
            spriteBatch.Draw(sprite, center, null, color, 0, spriteSize / 2, 0.5f, SpriteEffects.None, 0);
        }
    }
}
