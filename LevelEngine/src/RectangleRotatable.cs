/*
 * Holds a rectangle turned about its own center as four free corner points and tests it for
 * overlap with another such rectangle, an axis-aligned Rectangle or a Circle. The constructor
 * rotates the corners once and keeps the pivot, radius and angle that the Intersects overloads
 * read later. The two polygon tests use the separating axis method through CalcMinMax and
 * AxisCollides. The circle test turns the shape back to axis-aligned and hands the check to
 * Circle.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class RectangleRotatable
    {
        public Vector2 UL;
        public Vector2 UR;
        public Vector2 LR;
        public Vector2 LL;
        float radius;
        /// <summary>
        /// Rotation in radians; the circle test subtracts it to undo the turn.
        /// </summary>
        float angle;
        Vector2 pivot = Vector2.Zero;
        Rectangle newRect = new Rectangle();


        /// <summary>
        /// Each corner's angle about the center comes from Atan2 and is shifted by the rotation,
        /// and the corner is rebuilt at radius from the pivot. Example: a 64 by 64 rectangle at the
        /// origin has pivot (32,32), and its upper-right corner sits at -45 degrees. With ang 90
        /// that corner moves to 45 degrees and lands at (64,64), a clockwise turn on screen, where
        /// Y grows downward.
        /// </summary>
        public RectangleRotatable(Rectangle rect, float ang)
        {
            UR = new Vector2(rect.Right, rect.Top);
            UL = new Vector2(rect.Left, rect.Top);
            LR = new Vector2(rect.Right, rect.Bottom);
            LL = new Vector2(rect.Left, rect.Bottom);
            pivot.X = rect.Center.X;
            pivot.Y = rect.Center.Y;
            radius = Vector2.Distance(pivot, UR);
            angle = MathHelper.ToRadians(ang);
            double ur = Math.Atan2(UR.Y - pivot.Y, UR.X - pivot.X);
            double ul = Math.Atan2(UL.Y - pivot.Y, UL.X - pivot.X);
            double lr = Math.Atan2(LR.Y - pivot.Y, LR.X - pivot.X);
            double ll = Math.Atan2(LL.Y - pivot.Y, LL.X - pivot.X);
            ur += angle;
            ul += angle;
            lr += angle;
            ll += angle;
            UR = RotatePoint(UR, pivot, ur, radius);
            UL = RotatePoint(UL, pivot, ul, radius);
            LR = RotatePoint(LR, pivot, lr, radius);
            LL = RotatePoint(LL, pivot, ll, radius);
        }
        /// <summary>
        /// The point argument is not read: the result is origin plus a vector of length radius
        /// along angle, in radians.
        /// </summary>
        Vector2 RotatePoint(Vector2 point, Vector2 origin, double angle, float radius)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * radius + origin;
        }
        /// <summary>
        /// Puts the smallest of the four values in X and the largest in Y.
        /// </summary>
        private Vector2 CalcMinMax(float UR, float UL, float LR, float LL)
        {
            return new Vector2(Math.Min(Math.Min(UR, UL), Math.Min(LR, LL)), Math.Max(Math.Max(UR, UL), Math.Max(LR, LL)));
        }
        /// <summary>
        /// True when [min1,max1] and [min2,max2] overlap; shared endpoints count as overlap.
        /// </summary>
        private Boolean AxisCollides(double min1, double min2, double max1, double max2)
        {
            if ((max1 >= min2 && max2 >= min1) ||
                     (min1 <= max2 && max2 <= max1))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Separating axis test on two adjacent edges of each rectangle: all eight corners are
        /// projected with dot products, and the first axis whose two ranges do not overlap returns
        /// false. Unnormalized axes suffice because both ranges on one axis share the same scale.
        /// </summary>
        public bool Intersects(RectangleRotatable rect)
        {
            Vector2[] proj = new Vector2[4];
            proj[0].X = UR.X - UL.X;
            proj[0].Y = UR.Y - UL.Y;
            proj[1].X = UR.X - LR.X;
            proj[1].Y = UR.Y - LR.Y;
            proj[2].X = rect.UL.X - rect.LL.X;
            proj[2].Y = rect.UL.Y - rect.LL.Y;
            proj[3].X = rect.UL.X - rect.UR.X;
            proj[3].Y = rect.UL.Y - rect.UR.Y;
            for (int i = 0; i < 4; i++)
            {
                Vector2 minMaxThis;
                Vector2 minMaxRect;
                float URcalc;
                float ULcalc;
                float LRcalc;
                float LLcalc;
                URcalc = Vector2.Dot(UR, proj[i]);
                ULcalc = Vector2.Dot(UL, proj[i]);
                LRcalc = Vector2.Dot(LR, proj[i]);
                LLcalc = Vector2.Dot(LL, proj[i]);
                minMaxThis = CalcMinMax(URcalc, ULcalc, LRcalc, LLcalc);
                URcalc = Vector2.Dot(rect.UR, proj[i]);
                ULcalc = Vector2.Dot(rect.UL, proj[i]);
                LRcalc = Vector2.Dot(rect.LR, proj[i]);
                LLcalc = Vector2.Dot(rect.LL, proj[i]);
                minMaxRect = CalcMinMax(URcalc, ULcalc, LRcalc, LLcalc);
                if (!AxisCollides(minMaxThis.X, minMaxRect.X, minMaxThis.Y, minMaxRect.Y))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Same test, with the plain Rectangle's axes fixed to vertical and horizontal. A
        /// zero-height or zero-width rectangle gives a zero axis on which every projection is zero,
        /// so that axis never separates.
        /// </summary>
        public bool Intersects(Rectangle rect)
        {
            Vector2[] proj = new Vector2[4];
            Vector2 ur = Vector2.Zero;
            Vector2 ul = Vector2.Zero;
            Vector2 lr = Vector2.Zero;
            Vector2 ll = Vector2.Zero;
            ur.X = rect.Right;
            ur.Y = rect.Top;
            ul.X = rect.Left;
            ul.Y = rect.Top;
            lr.X = rect.Right;
            lr.Y = rect.Bottom;
            ll.X = rect.Left;
            ll.Y = rect.Bottom;
            proj[0].X = UR.X - UL.X;
            proj[0].Y = UR.Y - UL.Y;
            proj[1].X = UR.X - LR.X;
            proj[1].Y = UR.Y - LR.Y;
            proj[2].X = 0;
            proj[2].Y = rect.Top - rect.Bottom;
            proj[3].X = rect.Left - rect.Right;
            proj[3].Y = 0;
            for (int i = 0; i < 4; i++)
            {
                Vector2 minMaxThis;
                Vector2 minMaxRect;
                float URcalc;
                float ULcalc;
                float LRcalc;
                float LLcalc;
                URcalc = Vector2.Dot(UR, proj[i]);
                ULcalc = Vector2.Dot(UL, proj[i]);
                LRcalc = Vector2.Dot(LR, proj[i]);
                LLcalc = Vector2.Dot(LL, proj[i]);
                minMaxThis = CalcMinMax(URcalc, ULcalc, LRcalc, LLcalc);

                URcalc = Vector2.Dot(ur, proj[i]);
                ULcalc = Vector2.Dot(ul, proj[i]);
                LRcalc = Vector2.Dot(lr, proj[i]);
                LLcalc = Vector2.Dot(ll, proj[i]);
                minMaxRect = CalcMinMax(URcalc, ULcalc, LRcalc, LLcalc);

                if (!AxisCollides(minMaxThis.X, minMaxRect.X, minMaxThis.Y, minMaxRect.Y))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Turns the corners and the circle center back about the pivot by angle, so the box
        /// becomes axis-aligned while the circle keeps its place relative to it. Circle.Intersects
        /// then tests that box, which is stored in newRect.
        /// </summary>
        public bool Intersects(Circle circle)
        {
            double ur = Math.Atan2(UR.Y - pivot.Y, UR.X - pivot.X);
            double ul = Math.Atan2(UL.Y - pivot.Y, UL.X - pivot.X);
            double lr = Math.Atan2(LR.Y - pivot.Y, LR.X - pivot.X);
            double ll = Math.Atan2(LL.Y - pivot.Y, LL.X - pivot.X);
            double cir = Math.Atan2(circle.position.Y - pivot.Y, circle.position.X - pivot.X);
            ur -= angle;
            ul -= angle;
            lr -= angle;
            ll -= angle;
            cir -= angle;
            Vector2 tempUR = RotatePoint(UR, pivot, ur, radius);
            Vector2 tempUL = RotatePoint(UL, pivot, ul, radius);
            Vector2 tempLR = RotatePoint(LR, pivot, lr, radius);
            Vector2 tempLL = RotatePoint(LL, pivot, ll, radius);
            Circle tempCircle = new Circle(0, 0, circle.Radius);
            // The circle center keeps its own distance to the pivot, not the corner radius; a
            // center exactly on the pivot stays there.
            tempCircle.position = RotatePoint(circle.position, pivot,
                cir, Vector2.Distance(circle.position, pivot));
            // Once the box is axis-aligned, the upper-left and lower-right corners define it;
            // their coordinates are truncated to int first.
            newRect.X = (int)tempUL.X;
            newRect.Y = (int)tempUL.Y;
            newRect.Width = (int)tempLR.X - (int)tempUL.X;
            newRect.Height = (int)tempLR.Y - (int)tempUL.Y;
            if (tempCircle.Intersects(newRect))
                return true;
            return false;
        }
    }
}
