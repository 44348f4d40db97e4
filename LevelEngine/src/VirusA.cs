/*
 * Enemy that waits until a player is in range, then turns toward the nearest player, runs at it,
 * and hops when one is within 256. It explodes on touching any player. Explode damages every
 * player overlapping it, not only the one that set it off, and clears alive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LevelEngine
{
    public class VirusA : Enemy
    {
        /// <summary>
        /// Sighting distance passed to PlayerWithinRange; this class never clears playerSighted
        /// once it is set.
        /// </summary>
        public int range = 1000;
        public VirusA(Texture2D sprite, float X, float Y) 
        {
            this.sprite = sprite;
            position.X = X;
            position.Y = Y;
            damage = 20;

            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 8f;
            rect.Width = 90;
            rect.Height = 80;
            spriteOffset.X = -36;
            material = mat.virus;

            spriteScale = 1.25f;

            currentAnim = new FrameAnimation(6, 128, 64, 0, 0);
            currentAnim.FramesPerSecond = 10;

            Constructor();

            
        }

        public void Explode(List<Player> playerList)
        {
            for (int i = 0; i < playerList.Count; i++)
            {
                if (rect.Intersects(playerList[i].rect))
                {
                    playerList[i].Damage(damage);
                }

            }

            alive = false;
            
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            UpdateCollisionPoints(wallList);

            WallSlantCollisions(wallList);
            WallCollideVert(wallList);
            WallCollideHoriz(wallList);
            if (!vaccuumed)
                velocity.Y += gravity;

            position += velocity;
            rectUpdate();

            if (playerSighted)
            {
                closestPlayer = ClosestPlayer(playerList);
                rightFacing = PlayerIsRight(closestPlayer);

                // The hop starts only from the ground, and clearing onGround stops another hop
                // until something sets it again.
                if (onGround && PlayerWithinRange(256, playerList))
                {
                    velocity.Y -= 9;
                    onGround = false;
                    rectUpdate();
                }


                



                // Keeps moving when collision point 2 is set or point 1 is clear, and slows down
                // otherwise.
                if (collisionAtPoint[2] || !collisionAtPoint[1])
                    MovementGround();
                else
                    SlowToStop();

                // Animation follows speed: at maxSpeed 8 it plays 10 frames per second.
                currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X * 1.25f);
                currentAnim.Update(gameTime);
            }
            else
            {
                SlowToStop();
                playerSighted = PlayerWithinRange(range, playerList);
            }

            // Runs whether or not a player was sighted; the loop stops after Explode, which
            // already checks every player.
            for (int i = 0; i < playerList.Count; i++)
            {
                if (rect.Intersects(playerList[i].rect))
                {
                    Explode(playerList);
                    return;
                }
            }



        }
        

        
        
    }
}
