/*
 * Abstract base for projectiles. It holds a centre point, velocity, collision rectangles, damage,
 * a rotation in degrees, which side fired it, and an alive flag. It provides degree-based trig
 * helpers, overlap tests, a step that centres the rectangles on center, and an off-screen check.
 * Subclasses override whichever Update overload their caller uses, plus Draw.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace LevelEngine
{
    public abstract class Ordnance
    {
        /// <summary>
        /// Set by player-fired subclasses; the boss-fired rocket leaves it null.
        /// </summary>
        public Player player;

        public Texture2D sprite;

        public Vector2 center;

        public Vector2 velocity;
        public Vector2 gravity;

        /// <summary>
        /// May be null: only the single-rectangle overlap test guards against that, and the other
        /// two would throw.
        /// </summary>
        public Rectangle[] rectArray;

        public float damage;
        public float rotation;
        public bool alive = true;
        public enum Origin
        {
            player = 0,
            enemy = 1,
            neutral = 2,
        };

        public Origin origin;

        /// <summary>
        /// Shared by every projectile instance.
        /// </summary>
        public static Random random = new Random();

        public Color color = Color.White;

        public Vector2 spriteSize;

        public bool vaccuumed = false;
        public bool prevVac = false;
        /// <summary>
        /// Angles are in degrees. For example, 90° with magnitude 10 gives about (0, 10), which
        /// points downward in screen coordinates.
        /// </summary>
        public static Vector2 PolarToRect(float angle, float magnitude)
        {
            return new Vector2((float)Math.Cos(MathHelper.ToRadians(angle)), (float)Math.Sin(MathHelper.ToRadians(angle))) * magnitude;
        }
        // calcs the sine of the given rotation(in degrees) and magnitude
        public float Sin(float rotation, float magnitude)
        {
            return (float)(magnitude * Math.Sin(rotation * MathHelper.Pi / 180));
        }
        // calcs the cos of the given rotation(in degrees) and magnitude
        public float Cos(float rotation, float magnitude)
        {
            return (float)(magnitude * Math.Cos(rotation * MathHelper.Pi / 180));
        }
        //collision detection for bullets below
        public bool RectsColliding(Rectangle otherRect)
        {
            if (rectArray != null)
            {
                for (int i = 0; i < rectArray.Length; i++)
                {
                    if (rectArray[i].Intersects(otherRect))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns on the first overlapping pair found.
        /// </summary>
        public bool RectsColliding(Rectangle[] otherRects)
        {
            for (int i = 0; i < rectArray.Length; i++)
            {
                for (int j = 0; j < otherRects.Length; j++)
                {
                    if (rectArray[i].Intersects(otherRects[j]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public bool RectsColliding(RectangleRotatable otherRect)
        {
            for (int i = 0; i < rectArray.Length; i++)
            {
                if (otherRect.Intersects(rectArray[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All three overloads do nothing by default; rocket overrides the Rectangle-only one.
        /// </summary>
        public virtual void Update(Rectangle screenRect) { }
        public virtual void Update(List<Ordnance> ordnanceList, Rectangle screenRect) { }
        public virtual void Update(List<Ordnance> ordnanceList, GameTime gameTime) { }
        public virtual void Draw(SpriteBatch spriteBatch) { }
        public void UpdateRects()
        {
            for (int i = 0; i < rectArray.Length; i++)
            {
                // Integer division truncates the half size: a 12 px rect at center X 100 gets X
                // 94.
                rectArray[i].X = (int)(center.X - rectArray[i].Width / 2);
                rectArray[i].Y = (int)(center.Y - rectArray[i].Height / 2);
            }
        }
        public bool InRange(Rectangle screenDimensions)
        {
            // Projectiles stay in range up to 200 px beyond each screen edge.
            if ((center.X > screenDimensions.Right + 200) || (center.X < screenDimensions.Left - 200) || (center.Y > screenDimensions.Bottom + 200) || (center.Y < screenDimensions.Top - 200))
                return false;
            return true;
        }
    }
}
