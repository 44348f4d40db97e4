/*
 * Circle geometry for collision tests: a centre position and a radius. It tests against another
 * circle by comparing the distance between centres. It tests against an axis-aligned Rectangle by
 * first deciding whether the centre lies left of, across or right of the rectangle, then whether
 * it lies above, beside or below it. Near an edge it compares one coordinate with the radius; near
 * a corner it compares the distance to that corner with the radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class Circle
    {
        public Vector2 position;
        public float Radius;

        /// <summary>
        /// Corner scratch values. Each rectangle test overwrites them at its start and only that
        /// call reads them.
        /// </summary>
        Vector2 UL = Vector2.Zero;
        Vector2 UR = Vector2.Zero;
        Vector2 LL = Vector2.Zero;
        Vector2 LR = Vector2.Zero;

        public Circle(int X, int Y, float Radius)
        {
            position.X = X;
            position.Y = Y;
            this.Radius = Radius;
        }

        /// <summary>
        /// Touching counts as intersecting: centres exactly Radius + circle.Radius apart return
        /// true.
        /// </summary>
        public bool Intersects(Circle circle)
        {
            if (Vector2.Distance(this.position, circle.position) <= Radius + circle.Radius)
                return true;
            else return false;
        }

        public bool Intersects(Rectangle rect)
        {
            UL.X = rect.Left;
            UL.Y = rect.Top;

            UR.X = rect.Right;
            UR.Y = rect.Top;

            LL.X = rect.Left;
            LL.Y = rect.Bottom;

            LR.X = rect.Right;
            LR.Y = rect.Bottom;

            // A centre with X equal to rect.Left falls into this left column, so the middle column
            // below only sees X strictly greater than Left. Example: centre (0, 50), radius 10,
            // and a rect with Left 5, Top 0, Bottom 100. The centre is beside the left edge, and 5
            // <= 0 + 10 returns true.
            if (position.X <= rect.Left)
            {
                if(position.Y >= rect.Top)
                {
                     if(position.Y <= rect.Bottom)
                     {
                         if(rect.Left <= position.X + Radius)
                             return true;
                     }
                     else if(Vector2.Distance(position, LL) <= Radius)
                         return true;

                }
                else if (Vector2.Distance(position, UL) <= Radius)
                    return true;
            }
            else if(position.X >= rect.Left && position.X <= rect.Right)
            {
                if(position.Y <= rect.Top)
                {
                    if(rect.Top <= position.Y + Radius)
                        return true;
                }
                else
                {
                    // Here the centre lies inside the rectangle, so no radius check is needed.
                    if (position.Y <= rect.Bottom)
                        return true;
                    else
                        if (rect.Bottom >= position.Y - Radius)
                            return true;
                }
            }
            else if(position.X >= rect.Right)
            {
                if (position.Y <= rect.Top)
                {
                    if (Vector2.Distance(position, UR) <= Radius)
                        return true;
                }
                else if(position.Y <= rect.Bottom)
                {
                    if(rect.Right >= position.X - Radius)
                        return true;
                }
                else if (Vector2.Distance(position, LR) <= Radius)
                    return true;
            }

            return false;
        }
    }
}
