/*
 * Ground melee enemy that waits in Idle until a player comes within 800 px, chases the closest
 * player in Moving, and swings in Attacking. It enters Attacking when that player is within
 * horizontal reach and overlaps it vertically. Each Update runs the base update, sets the facing
 * once, resolves wall collisions, moves, applies gravity unless vacuumed, and refreshes its rect.
 * It then runs the state logic and advances the animation.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class Shark : Enemy
    {
        enum AIState { Idle = 0, Moving = 1, Attacking = 2 };
        AIState AI;

        FrameAnimation animWalk = new FrameAnimation(4, 128, 127, 0, 1);
        FrameAnimation animMelee = new FrameAnimation(3, 128, 127, 0, (128) + 1);

        #region Constructors
        /// <summary>
        /// Constructor for the Shark enemy class
        /// </summary>
        /// <param name="sprite">Sprite sheet of the Shark</param>
        /// <param name="X">Starting X position</param>
        /// <param name="Y">Starting Y position</param>
        public Shark(Texture2D sprite, int X, int Y)
        {
            this.sprite = sprite;
            rightFacing = false;

            position.Y = Y;
            position.X = X;

            //initialize values...
            gravity = 0.5f;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 8;
            damage = 15;

            rect.Width = 64;
            rect.Height = 128;

            spriteOffset.X = -32;

            animWalk.FramesPerSecond = 5;
            // The walk animation stays paused until the shark starts Moving.
            animWalk.playAnimation = false;

            animMelee.FramesPerSecond = 6;

            currentAnim = animWalk;

            Constructor();
        }

        #endregion

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            closestPlayer = ClosestPlayer(playerList);
            // Facing is set just once here; Moving updates it every frame afterward.
            if (!playerPositionChecked)
            {
                if (PlayerIsRight(closestPlayer))
                {
                    rightFacing = true;
                }
                else
                {
                    rightFacing = false;
                }
                playerPositionChecked = true;
            }

            //do collisions
            UpdateCollisionPoints(wallList);

            //Determine collisions         With slanted walls, but not flat surfaces
            WallSlantCollisions(wallList);      WallCollideVert(wallList);              WallCollideHoriz(wallList);
            //update position
            position.X += velocity.X;           position.Y += velocity.Y;

            //Gravity Calculations, only if unsucked it by the fan
            if (!vaccuumed)
            {
                velocity.Y += gravity;
            }

            rectUpdate();

            switch (AI)
            {
                case AIState.Idle:
                    SlowToStop();

                    // playerSighted stays true once set, so the shark never returns to waiting.
                    if (PlayerWithinRange(800, playerList))
                    {
                        playerSighted = true;
                    }
                    if (playerSighted)
                    {
                        AI = AIState.Moving;
                        currentAnim.playAnimation = true;
                    }
                    break;
                case AIState.Moving:
                    rightFacing = PlayerIsRight(closestPlayer);
                    //check to see if player is within range of melee attack
                    if (PlayerWithinRangeHoriz(Math.Abs(velocity.X + rect.Width + Math.Abs(velocity.X * velocity.X / acceleration / 2) + 32), closestPlayer)
                            && closestPlayer.rect.Bottom > rect.Top && closestPlayer.rect.Top < (rect.Bottom - 32))
                    {
                        AI = AIState.Attacking;
                        currentAnim = animMelee;
                    }
                    else
                    {
                        //if player is not within range of melee attack, but is within range of player sighting
                        if (collisionAtPoint[2] || (!collisionAtPoint[1] && collisionAtPoint[0]) && onGround)
                        {
                            MovementGround();
                        }
                        else
                        {
                            SlowToStop();
                        }

                        // The walk cycle rate follows horizontal speed; for example, 8 px per
                        // update gives 8 frames per second.
                        currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X);
                    }
                    break;
                case AIState.Attacking:
                    SlowToStop();
                    // The reach check is made only at frame 0, but losing vertical overlap ends
                    // the attack on any frame.
                    if ((currentAnim.CurrentFrame == 0 && !PlayerWithinRangeHoriz(Math.Abs(velocity.X + rect.Width + Math.Abs(velocity.X * velocity.X / acceleration / 2) + 32), closestPlayer))
                                                 || closestPlayer.rect.Bottom <= rect.Top || closestPlayer.rect.Top >= (rect.Bottom - 32))
                    {
                        AI = AIState.Moving;
                        currentAnim = animWalk;
                    }
                    else
                    {
                        if (currentAnim.CurrentFrame == 2)
                        {
                            // A new melee is created only once the previous one has run out; each
                            // lasts 20 updates.
                            if (melee == null || melee.lifeLeft <= 0)
                            {
                                melee = new EnemyMelee(this, damage);
                                melee.lifeLeft = 20;
                                fired = true;
                            }
                        }
                        if (melee != null)
                        {
                            // The melee is updated only while the shark is in Attacking.
                            melee.Update(playerList);
                        }
                    }
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
