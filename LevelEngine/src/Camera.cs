/*
 * Keeps every player in view with a camera that follows their bounding box, zooms by how far apart
 * they are, eases both movement and zoom, stays inside the level and can shake. Update runs in a
 * fixed order: ExtremePositions finds the min and max corners of up to four players, and GetFocus
 * derives a target zoom from their spread. Update then limits how fast the zoom changes, eases
 * Position toward the midpoint, clamps it to any screenLock and to the level, and finally
 * refreshes Origin. TransformMatrix reads Position, Origin and zoomScale, so it reflects the last
 * Update; shake moves Position on its own and fades by one step per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class Camera
    {
        private static Random random = new Random();
        public Vector2 Position = Vector2.Zero;
        public Vector2 lockedPos = -Vector2.One;
        public Vector2 Focus = Vector2.Zero;
        public Vector2 Origin = Vector2.Zero;
        public float zoomScale = 1;
        public ScreenLock screenLock;
        public int screenWidth = Engine.ScreenWidth;
        public int screenHeight = Engine.ScreenHeight;
        Vector2[] extemePosition = new Vector2[2];
        /// <summary>
        /// Scratch slots for up to four players; unused slots hold null so the min/max search skips
        /// them.
        /// </summary>
        private float?[] positionsX = new float?[4];
        private float?[] positionsY = new float?[4];
        /// <summary>
        /// Spread from the previous GetFocus; when the spread is unchanged, the previous zoom
        /// target is reused.
        /// </summary>
        Vector2 prevDist = new Vector2(0.7f);
        public float minZoom;
        public float maxZoom;
        public int shakeIntensity;
        Vector2 prevZoomTemp;
        /// <summary>
        /// The zoom may change by at most this fraction of the current zoom per Update.
        /// </summary>
        float maxZoomVel = 0.0075f;
        float zoomVel;
        float zoomAccel = 0.001f;

        public Camera()
        {
            // In co-op the zoom ranges from 0.6 to 0.7; in PvP it is pinned at 0.5.
            if (!Engine.PvP)
            {
                minZoom = 0.6f;
                maxZoom = 0.7f;
            }
            else
            {
                minZoom = 0.5f;
                maxZoom = 0.5f;
            }
        }

        //repositions origin so that zoom is relative to screen center.
        public void GetOrigin(Vector2 screenCenter)
        {
            Origin = screenCenter / zoomScale;
        }

        Vector3 matrixTemp = Vector3.Zero;

        /// <summary>
        /// Maps Position to the screen center: a world point P lands at (P - Position + Origin) *
        /// zoomScale, and with Origin = screenCenter / zoomScale that equals (P - Position) *
        /// zoomScale + screenCenter.
        /// </summary>
        public Matrix TransformMatrix
        {
            get
            {
                matrixTemp.X = zoomScale;
                matrixTemp.Y = zoomScale;
                matrixTemp.Z = 0;
                return (Matrix.CreateTranslation(-Position.X, -Position.Y, 0) *
                        Matrix.CreateTranslation(Origin.X, Origin.Y, 0) *
                        Matrix.CreateScale(matrixTemp));
            }
        }

        public void GetFocus(Vector2 P1, Vector2 P2)
        {
            Vector2 zoomTemp = Vector2.Zero;

            // P1 holds the minima and P2 the maxima, so adding half the distance gives the
            // midpoint.
            Focus.X = P1.X + MathHelper.Distance(P1.X, P2.X) / 2;
            Focus.Y = P1.Y + MathHelper.Distance(P1.Y, P2.Y) / 2;

            // The target zoom fits the spread into 1/2.5 of the screen, divided by the current
            // zoom; width 1280, spread 800 and zoom 0.6 give 512 / 800 / 0.6 ≈ 1.07. A zero spread
            // divides to infinity, which the clamp below lowers to the upper bound.
            zoomTemp.X = prevDist.X != MathHelper.Distance(P1.X, P2.X) ? 
                screenWidth/2.5f  / MathHelper.Distance(P1.X, P2.X) / zoomScale : prevZoomTemp.X;
            
            zoomTemp.Y = prevDist.Y != MathHelper.Distance(P1.Y, P2.Y) ? 
                screenHeight/2.5f / MathHelper.Distance(P1.Y, P2.Y) / zoomScale : prevZoomTemp.Y;

            // The smaller axis target wins, so both spreads fit. Each bound is pulled inward by
            // zoomVel²/(2·zoomAccel), the room needed to brake at zoomAccel; a zoomVel of 0.005
            // narrows each bound by 0.0125.
            zoomScale = MathHelper.Clamp(Math.Min(zoomTemp.X, zoomTemp.Y), (minZoom + zoomVel*zoomVel/zoomAccel/2), (maxZoom - zoomVel * zoomVel / zoomAccel / 2));

            prevDist.X = MathHelper.Distance(P1.X, P2.X);
            prevDist.Y = MathHelper.Distance(P1.Y, P2.Y);
            prevZoomTemp = zoomTemp;
        }

        public void ScreenShake(int intensity)
        {
            // When several shake requests overlap, the stronger one is kept.
            shakeIntensity = Math.Max(intensity, shakeIntensity);
        }

        public void shake()
        {
            if (shakeIntensity > 0)
            {
                // Offsets each axis by a random amount of about ±intensity/2; an intensity of 10
                // gives -5 to 4, and the decrement fades the shake to zero.
                Position.X += random.Next(shakeIntensity) - shakeIntensity / 2;
                Position.Y += random.Next(shakeIntensity) - shakeIntensity / 2;
                shakeIntensity--;
            }
        }

        private void ExtremePositions(List<Player> playerList, Vector2 screenCenter, Vector2 aspectRatio)
        {
            // With no players, the corners keep their previous values.
            if (playerList.Count > 0)
            {
                //Get all player positions for calculations.
                for (int i = 0; i < 4; i++)
                {
                    // Positions are scaled by aspectRatio for the comparison and divided back
                    // afterwards, so the stored corners are plain world coordinates.
                    positionsX[i] = i < playerList.Count ? playerList[i].Center.X * aspectRatio.X : (float?)null;
                    positionsY[i] = i < playerList.Count ? playerList[i].Center.Y * aspectRatio.Y : (float?)null;
                }

                //find max distances
                extemePosition[0].X = (float)positionsX[0];
                extemePosition[1].X = (float)positionsX[0];
                for (int i = 1; i < 4; i++)
                {
                    // Comparisons with null are false, so empty slots never replace an extreme.
                    if (positionsX[i] < extemePosition[0].X && positionsX[i] != null) extemePosition[0].X = (float)positionsX[i];
                    else if (positionsX[i] > extemePosition[1].X && positionsX[i] != null) extemePosition[1].X = (float)positionsX[i];
                }

                extemePosition[0].Y = (float)positionsY[0];
                extemePosition[1].Y = (float)positionsY[0];
                for (int i = 1; i < 4; i++)
                {
                    if (positionsY[i] < extemePosition[0].Y && positionsY[i] != null ) extemePosition[0].Y = (float)positionsY[i];
                    else if (positionsY[i] > extemePosition[1].Y && positionsY[i] != null) extemePosition[1].Y = (float)positionsY[i];
                }

                extemePosition[0] /= aspectRatio;
                extemePosition[1] /= aspectRatio;
            }
        }

        public void Update(List<Player> players, Vector2 screenCenter, Vector2 aspectRatio, int levelWidth, int levelHeight)
        {
            // GetFocus overwrites zoomScale with its target, so the previous value is kept here
            // and the zoom steps toward the target instead of jumping to it.
            float prevZoomScale = zoomScale;

            ExtremePositions(players, screenCenter, aspectRatio);
            GetFocus(extemePosition[0], extemePosition[1]);
            
            // The step is a fifth of the gap, capped at maxZoomVel times the old zoom; going from
            // 0.6 toward 0.7 gives 0.02, capped to 0.0045, for a new zoom of 0.6045.
            if (zoomScale != prevZoomScale) zoomVel = (MathHelper.Clamp((zoomScale - prevZoomScale)/5, -maxZoomVel * prevZoomScale, maxZoomVel * prevZoomScale));
            else zoomVel = 0;
            zoomScale = prevZoomScale + zoomVel;

            Vector2 prevPos = Position;
            Vector2 currPos = (extemePosition[0] + extemePosition[1]) / 2;

            if (screenLock != null)
            {
                currPos.X = MathHelper.Clamp(currPos.X, screenLock.rect.X, screenLock.rect.X + screenLock.rect.Width);
                currPos.Y = MathHelper.Clamp(currPos.Y, screenLock.rect.Y, screenLock.rect.Y + screenLock.rect.Height);
            }

            float distanceToTarget = Vector2.Distance(prevPos, currPos);

            //smooths the motion if adjustment is too drastic.
            if (distanceToTarget < (distanceToTarget/12f + 1)*zoomScale)
                Position = currPos;
            else //if distance > zoom factor
            {
                // Turns the offset into a unit vector pointing from the target back to the old
                // position, so subtracting the scaled step moves Position toward the target by
                // (distance/12 + 1)·zoom, which is 6.6 at distance 120 and zoom 0.6. While the
                // zoom is positive, a zero distance takes the snap branch, so Normalize never sees
                // a zero vector.
                prevPos -= currPos;
                prevPos.Normalize();
                prevPos *= (distanceToTarget/12f + 1) * zoomScale;
                Position -= prevPos;
            }

            // Keeps the view inside the level: half the visible width in world units is
            // screenWidth / zoomScale / 2, and the upper limit allows 64 more past the level edge.
            Position.X = MathHelper.Clamp(Position.X, screenWidth / zoomScale / 2, levelWidth - screenWidth / zoomScale / 2 + 64);
            Position.Y = MathHelper.Clamp(Position.Y, screenHeight / zoomScale / 2, levelHeight - screenHeight / zoomScale / 2 + 64);
        
            // Origin is refreshed last so it matches this Update's final zoomScale.
            GetOrigin(screenCenter);
        }
    }
}
