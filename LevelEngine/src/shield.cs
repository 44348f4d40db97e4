/*
 * A shield Ordnance anchored to a Player. The constructor and Reset offset its centre from
 * player.bulletStart using Cos and Sin of player.angle with a length of -32. They then build a 32
 * by 128 rRect, rotated by player.angle, around the point at length 32 from that centre; the -16
 * and -64 are half the width and height. Draw renders a randomly chosen frame of a four-frame
 * strip with alpha 127.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class shield : Ordnance
    {
        FrameAnimation anim = new FrameAnimation(4, 64, 128, 0, 0);
        public RectangleRotatable rRect;
        public Circle[] circles = new Circle[2];

        public shield(Texture2D texture, Player player, float damage)
        {
            this.player = player;
            sprite = texture;
            center = new Vector2(player.bulletStart.X + Cos(player.angle, -32), player.bulletStart.Y + Sin(player.angle, -32));
            rRect = new RectangleRotatable(new Rectangle((int)(center.X + Cos(player.angle, 32) - 16), (int)(center.Y + Sin(player.angle, 32) - 64), 32, 128), player.angle);

            this.damage = damage;

            anim.CurrentFrame = random.Next(4);

            color.A = (byte)127;
        }

        /// <summary>
        /// Reset lets an existing shield be reused. It re-anchors the shield to the given player,
        /// marks it alive again and picks a new random frame, while keeping the damage set at
        /// construction.
        /// </summary>
        public void Reset(Player player)
        {
            this.player = player;
            center = new Vector2(player.bulletStart.X + Cos(player.angle, -32), player.bulletStart.Y + Sin(player.angle, -32));
            rRect = new RectangleRotatable(new Rectangle((int)(center.X + Cos(player.angle, 32) - 16), (int)(center.Y + Sin(player.angle, 32) - 64), 32, 128), player.angle);
            alive = true;
            anim.CurrentFrame = random.Next(4);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The rotation origin (0, 64) is the middle of the left edge of a 64 by 128 frame.
            // player.angle is converted from degrees to radians.
            spriteBatch.Draw(sprite,
                 center,
                 anim.CurrentRect, color, MathHelper.ToRadians(player.angle), new Vector2(0, 64), Vector2.One, SpriteEffects.None, 0);
        }
    }
}
