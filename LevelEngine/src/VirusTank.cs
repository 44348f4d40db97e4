/*
 * A VirusTank enemy that waits until a player comes within 965 pixels. It then moves with
 * MovementGround, deals contact damage with knockback, and, when the nearest player is within
 * range, fires bursts of 15 bullets, each burst followed by a reload pause. burstCount drives the
 * burst and the switch to reloading, refire spaces the shots, and attackingTimer times the reload.
 * The shooting and reloading animations have their frames set by hand.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class VirusTank : Enemy
    {
        bool attacking;

        float refire;
        public float range = 600;

        FrameAnimation animMoving = new FrameAnimation(4, 257, 128, -1, 1);
        FrameAnimation animShooting = new FrameAnimation(4, 257, 128, -1, 129);
        FrameAnimation animReloading = new FrameAnimation(2, 257, 128, -1, 257);

        int attackingTimer = 60;
        int maxRefireRate = 4;
        int burstCount = 15;

        public VirusTank(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0.35f;
            initMaxSpeed = maxSpeed = 4.0f;

            ordnanceTextures.Add(bulletTexture);
            damage = 3.0f;
            rect.Width = 230;
            rect.Height = 111;
            currentAnim = animMoving;
            rightFacing = false;
            spriteOffset.X = -8;
            spriteOffset.Y = -17;
            material = mat.virus;
            animShooting.FramesPerSecond = 0;
            animReloading.FramesPerSecond = 0;

            Constructor();
        }

        void Shoot(List<Ordnance> ordnanceList)
        {
            bullet bullet = new bullet(ordnanceTextures[0], Center.X + (rightFacing ? 114 : -114), Center.Y - 42,
                                (float)(((rightFacing == true) ? 0 : -180) - 5 + random.Next(10)),
                                38, damage, 0, 0f, 10);

            bullet.centerOffset.Y = 9;
            bullet.centerOffset.X = 37;

            bullet.origin = Ordnance.Origin.enemy;
            ordnanceList.Add(bullet);
            // With freezeCoeff at 1, refire becomes 4. Update lowers it by 1 each update before
            // any shot, so the next shot comes four updates later and a burst of 15 spans 56
            // updates.
            refire = maxRefireRate / freezeCoeff;
            fired = true;
            burstCount--;
            if (burstCount == 0)
                attackingTimer = 120;
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList,
                 List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            if (refire > 0) refire -= 1;

            closestPlayer = ClosestPlayer(playerList);

            if (!playerPositionChecked)
            {
                rightFacing = PlayerIsRight(closestPlayer);
                playerPositionChecked = true;
            }

            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideVert(wallList);
            WallCollideHoriz(wallList);


            if (!vaccuumed) velocity.Y += gravity;
            position += velocity;

            rectUpdate();            

            if (playerSighted)
            {
                for (int i = 0; i < playerList.Count; i++)
                {
                    if (rect.Intersects(playerList[i].rect))
                    {
                        // A player overlapping the tank's rectangle takes 3 damage on every update
                        // of overlap. They are thrown at speed 16 along the line from the tank's
                        // rear top corner to the player's centre. Example: facing right, with the
                        // player's centre level with rect.Y and to the right of rect.Left, the
                        // angle is 0 and the velocity is (16, 0).
                        playerList[i].Damage(3);

                        double angle = Math.Atan2(playerList[i].rect.Center.Y - (rect.Y),
                                            playerList[i].rect.Center.X - (rightFacing ? (rect.Left) : (rect.Right)));
                        playerList[i].velocity.X = (float)Math.Cos(angle) * 16;
                        playerList[i].velocity.Y = (float)Math.Sin(angle) * 16;
                    }
                }

                // The attack decision is only re-evaluated when burstCount is 15. A started burst
                // and its reload therefore run to the end even if the player leaves range.
                if (burstCount == 15)
                    attacking = Math.Abs(closestPlayer.Center.X - Center.X) <= range;

                rightFacing = PlayerIsRight(closestPlayer);

                if (rightFacing) spriteOffset.X = -18;
                else spriteOffset.X = -8;

                // While attacking, including during the reload, the tank brakes instead of moving.
                if (!attacking && ((!collisionAtPoint[2] && collisionAtPoint[0] && onGround) || collisionAtPoint[1])) MovementGround(); else SlowToStop();

                if (attacking)
                {
                    if (burstCount > 0)
                    {
                        if (refire <= 0)
                            Shoot(ordnanceList);
                        currentAnim = animShooting;
                        
                        // The frame follows the shots remaining: 15 to 12 show frame 0, 11 to 8
                        // frame 1, 7 to 4 frame 2, and 3 to 1 frame 3.
                        if (burstCount >= 12) currentAnim.CurrentFrame = 0;
                        else if (burstCount >= 8) currentAnim.CurrentFrame = 1;
                        else if (burstCount >= 4) currentAnim.CurrentFrame = 2;
                        else if (burstCount > 0) currentAnim.CurrentFrame = 3;
                    }
                    else
                    {
                        attackingTimer--;
                        // attackingTimer counts down from 120. Values 119 to 106 show reload frame
                        // 0, 105 to 91 show frame 1, and 90 keeps frame 1. Below 90 the moving
                        // animation is used until the timer reaches 0 and refills the burst.
                        if (attackingTimer >= 90)
                            currentAnim = animReloading;
                        else currentAnim = animMoving;
                        if (attackingTimer > 105)
                            currentAnim.CurrentFrame = 0;
                        else if (attackingTimer > 90)
                            currentAnim.CurrentFrame = 1;
                        if (attackingTimer == 0)
                        {
                            burstCount = 15;
                        }
                    }
                }
            }
            else
            {
                SlowToStop();
                if (Vector2.Distance(Center, closestPlayer.Center) < 965)
                    playerSighted = true;
            }

            // Moving frames per second equal the absolute horizontal speed, so the rate falls to 0
            // as the tank stops.
            if (currentAnim == animMoving) currentAnim.FramesPerSecond = (int)Math.Abs(velocity.X);
            currentAnim.Update(gameTime);      
        }
    }
}
