/*
 * Implements solid blocks placed by grid cell, plus two moving platforms. Update drives an
 * elevator that, once every player has stayed on its middle through a countdown, accelerates
 * upward, cruises, brakes and snaps to the next stop. It carries riders along and adds tall side
 * barriers on each leg after the first. FinBossUpdate shuttles a platform between fixed X bounds,
 * stepping 6 pixels on each call that follows one where a grounded player stood on it.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class WallStandard : Wall
    {
        /// <summary>
        /// This is the elevator countdown, reused for each phase: it starts at 30, is reset to 60
        /// while waiting to depart, runs 10 updates of upward acceleration, and is set to 120 after
        /// arriving.
        /// </summary>
        int timer = 30;
        Vector2 velocity = new Vector2();
        bool moveLeft = true;

        public bool elevator;
        float stopSpacing;
        float yBottom;
        /// <summary>
        /// Index of the stop the elevator is at or heading to; it advances at the end of
        /// acceleration.
        /// </summary>
        int atStop = 0;
        int stopCount = 0;
        public bool moving;
        Rectangle playerDetectRect;
        
        public bool finBossPlat = false;

        public WallStandard(Vector2 vectorPos)
        {
            position = Engine.ConvertCellToPosition(new Point((int)vectorPos.X, (int)vectorPos.Y));

            rect = new Rectangle((int)position.X, (int)position.Y, 64, 64);
            
        }

        public WallStandard(Texture2D texture, Vector2 vectorPos)
        {
            this.texture = texture;
            position = Engine.ConvertCellToPosition(new Point((int)vectorPos.X, (int)vectorPos.Y));
            rect = new Rectangle((int)position.X, (int)position.Y, 64, 64);
            HP = 10;
            breakable = true;
        }

        public WallStandard(Texture2D texture, Vector2 vectorPos, int width, int height, int HP)
        {
            this.texture = texture;
            position = Engine.ConvertCellToPosition(new Point((int)vectorPos.X, (int)vectorPos.Y));
            rect = new Rectangle((int)position.X, (int)position.Y, width, height);
            this.HP = HP;
            this.breakable = true;
            material = mat.dirt;
        }

        public WallStandard(Texture2D texture, float X, float distBetweenStops, float yBottom, int stopCount, int width)
        {
            this.texture = texture;
            position = Engine.ConvertCellToPosition(new Point((int)X, (int)yBottom));
            rect = new Rectangle((int)position.X, (int)position.Y, width, 64);
            // The detection strip lies 1 pixel above the top and is inset 96 pixels on each side,
            // so riders must stand on the middle; the width must exceed 192 for the strip to be
            // nonempty.
            playerDetectRect = new Rectangle(rect.X + 96, rect.Y - 1, rect.Width - 192, 10);
            elevator = true;
            this.stopCount = stopCount;
            stopSpacing = distBetweenStops * 64;
            this.yBottom = yBottom * 64;
            
        }

        public void Update(List<Player> playerList, List<Wall> wallList, List<Enemy> enemyList, bool screenLocked)
        {
            if (!moving)
            {
                // Every player must be on the strip; with an empty player list, only the
                // stop-count test applies.
                bool canMove = atStop < stopCount;
                for(int i = 0; i < playerList.Count; i++)
                {
                    if (!playerDetectRect.Intersects(playerList[i].rect))
                    {
                        canMove = false;
                        break;
                    }
                }

                if (!canMove || screenLocked)
                {
                    timer = 60;
                }
                else
                {
                    timer--;
                    if (timer == 0)
                    {
                        moving = true;
                        timer = 10;
                        if (atStop > 0)
                        {
                            
                            // These barriers sit one cell left of the platform and one cell past
                            // its right end, starting five cells up and 320 pixels tall; they are
                            // shoot-through and unbreakable. They are added on each departure
                            // except the first from the bottom.
                            WallStandard wall = new WallStandard(null, position / 64 + new Vector2(-1, -5));
                            wall.rect.Height = 320;
                            wall.shootThrough = true;
                            wall.breakable = false;
                            wallList.Add(wall);

                            wall = new WallStandard(null, position / 64 + new Vector2(rect.Width / 64, -5));
                            wall.rect.Height = 320;
                            wall.shootThrough = true;
                            wall.breakable = false;
                            wallList.Add(wall);
                        }
                    }
                }
            }
            else
            {
                
                if (timer > 0)
                {
                    timer--;
                    // Ten steps of 0.64 bring the speed to 6.4 pixels per update upward.
                    velocity.Y -= 0.64f;
                    if (timer == 0) atStop++;
                }
                else
                {
                    // Braking starts once the platform is within 0.64 × 54 = 34.56 pixels below
                    // the stop. Example: yBottom 1280, spacing 192 and atStop 1 give a stop Y of
                    // 1088, so braking begins once Y drops to 1122.56.
                    if (position.Y - 0.64f * 54 <= yBottom - atStop * stopSpacing)
                    {
                        velocity.Y += 0.64f;
                        if (velocity.Y == 0)
                        {
                            // Snapping absorbs whatever offset braking leaves, and the 120 wait
                            // then delays the next leg.
                            position.Y = yBottom - atStop * stopSpacing;
                            timer = 120;
                            moving = false;
                        }
                    }
                }
                //Wall moving affects characters upon platform
                for (int i = 0; i < playerList.Count; i++)
                {
                    // Riders move by the same step before the platform does, which keeps them on
                    // its top.
                    if (rect.Intersects(playerList[i].vertRect))
                          
                    {
                        playerList[i].position.Y += velocity.Y;
                    }
                }

                for (int i = 0; i < enemyList.Count; i++)
                {
                    if (rect.Intersects(enemyList[i].vertRect))
                    {
                        enemyList[i].position.Y += velocity.Y;
                        enemyList[i].rectUpdate();
                    }
                }

                position.Y += velocity.Y;
                rect.Y = (int)position.Y;
                playerDetectRect.Y = rect.Y - 1;
            }
        }

        public void FinBossUpdate(List<Player> playerList)
        {
            if (moving)
            {
                moving = false;

                velocity.X = moveLeft ? -6 : 6;

                position += velocity;

                for (int i = 0; i < playerList.Count; i++)
                {
                    if (rect.Intersects(playerList[i].vertRect) && playerList[i].onGround)
                    {
                        playerList[i].position.X += velocity.X;
                    }
                }

                rect.X = (int)position.X;
                rect.Y = (int)position.Y;

                // Direction flips only after position.X passes 12672 or 13312, so each run can
                // overshoot a bound by less than one 6-pixel step.
                if (position.X < 12672)
                {
                    moveLeft = false;
                }
                else if (position.X > 13312)
                {
                    moveLeft = true;
                }

            }

            // This sets moving for the next call only when a grounded player's vertRect touches
            // the platform; the step at the top clears it, so movement stops as soon as nobody
            // stands on it.
            for (int i = 0; i < playerList.Count; i++)
            {
                if (rect.Intersects(playerList[i].vertRect) && playerList[i].onGround)
                {
                    moving = true;
                    return;
                }
            }
        }
    }
}
