/*
 * Base block of the level with a position, a collision rectangle, hit points and behaviour flags;
 * it takes damage, tests collision against a set of rectangles and draws itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class Wall
    {
        public Vector2 position;
        public Texture2D texture;
        public Rectangle rect;
        public int cellX;
        public int cellY;
        public bool alive = true;
        public float HP;
        public bool jumpThrough;
        public bool shootThrough;
        public bool breakable;
        public bool frozen;
        public bool lemming;
        public enum mat { metal, dirt};
        public mat material;

        /// <summary>
        /// When HP falls to zero or below, the wall dies; a dead WallPickup also clears its
        /// player's pickedUpWall, so that player no longer holds it.
        /// </summary>
        public void Damage(float damage)
        {
            HP -= damage;
            if (HP <= 0)
            {
                alive = false;
                if (this is WallPickup)
                {
                    WallPickup pickup = (WallPickup)this;
                    if (pickup.player != null)
                        pickup.player.pickedUpWall = null;
                }
            }
        }
        /// <summary>
        /// True if rect overlaps any rectangle in the array; an empty array gives false.
        /// </summary>
        public virtual bool Intersects(Rectangle[] rectArray)
        {
            for (int i = 0; i < rectArray.Length; i++)
            {
                if (rect.Intersects(rectArray[i]))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Draws the texture untinted at position, not at rect.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, Color.White);
        }
    }
}
