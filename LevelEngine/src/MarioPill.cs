/*
 * A ground enemy that wakes when a player comes within 700 units, then walks toward the nearest
 * one, charging in short bursts, and dies on contact after dealing damage. Each Update places two
 * probes ahead of its feet and marks which ones sit inside standard walls, pickup walls or other
 * enemies. It walks only when the lower probe finds footing and the upper one is clear. The charge
 * and cooldown counters carry over between frames and gate each other. Split spawns two 20-HP
 * copies flagged as separated, which deal half the contact damage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace LevelEngine
{
    public class MarioPill : Enemy
    {
        /// <summary>
        /// Whether it was made by another MarioPill.
        /// </summary>
        public bool separated;

        /// <summary>
        /// Both count frames: chargeTimer is what is left of a running charge, and cooldown is the
        /// wait before another charge may start.
        /// </summary>
        int cooldown = 0, chargeTimer = 0;
        public MarioPill(Texture2D sprite, Vector2 position, int hp)
        {
            this.sprite = sprite;
            this.position = position;
            HP = hp;
            gravity = 0.5f;
            acceleration = 0.3f;
            maxSpeed = 6;
            rightFacing = false;
            // The hit box takes its size from the sprite, so the texture must already be loaded
            // when this runs.
            rect.Width = sprite.Width;
            rect.Height = sprite.Height;
            Constructor();
        }
        /// <summary>
        /// Split into two smaller versions of oneself.
        /// </summary>
        /// <param name="sprite">New texture to display.</param>
        /// <param name="enemyList">List of enemies on screen.</param>
        public void Split(Texture2D sprite, List<Enemy> enemyList, List<Ordnance> ordnanceList)
        {
            // Both halves start at this one's position, the second 40 pixels lower. Only the first
            // gets horizontal speed: 10 away from the way the parent faces, so a right-facing
            // parent sends it left at -10. Nothing here removes the parent.
            MarioPill x = new MarioPill(sprite, position, 20);
            MarioPill y = new MarioPill(sprite, position + (Vector2.UnitY * 40), 20);
            x.velocity.X = rightFacing ? -10 : 10;
            x.separated = true;
            y.separated = true;
            enemyList.Add(x);
            enemyList.Add(y);
        }
        /// <summary>
        /// Similar to ground movement, but doesn't jump.
        /// </summary>
        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceListEnemy, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            if (!playerSighted)
            {
                // Sight latches: once any player has been within 700 units of the center,
                // playerSighted stays true for the rest of this enemy's life.
                if (playerList.Any(item => Vector2.Distance(Center, item.Center) <= 700))
                {
                    playerSighted = true;
                }
            }
            onGround = false;
            this.collisionAtPoint[0] = false;
            this.collisionAtPoint[1] = false;
            // Both probes start on the foot line: point 0 is two pixels below the bottom of the
            // rect, and point 1 is three pixels higher, one pixel inside the rect.
            this.collidePoints[0].Y = this.collidePoints[1].Y = (int)(this.position.Y + this.rect.Height + 2);
            this.collidePoints[1].Y -= 3;
            // The probes sit ahead of the leading edge by this frame's step plus the braking
            // distance v²/(2a), plus one pixel. At velocity 6 and acceleration 0.3 that is 6 + 60
            // + 1 = 67 pixels past the right edge; at a charge's 18 and 2 it is 18 + 81 + 1 = 100.
            // The acceleration used is the value left from the previous frame.
            this.collidePoints[0].X = this.collidePoints[1].X = rightFacing ? (int)(this.position.X + this.velocity.X + this.rect.Width + Math.Abs(this.velocity.X * this.velocity.X / this.acceleration / 2) + 1) : (int)(this.position.X + this.velocity.X - Math.Abs(this.velocity.X * this.velocity.X / this.acceleration / 2) - 1);
            WallSlantCollisions(wallList);
            WallCollideVert(wallList);
            WallCollideHoriz(wallList);
            // Only walls whose exact type is WallStandard or WallPickup mark a probe, because the
            // test compares GetType() directly, so derived wall types are skipped.
            for (int i = 0; i < wallList.Count; i++)//for every wall:
            {
                if (wallList[i].GetType() == typeof(WallStandard))//if the wall is standard:
                {
                    for (int p = 0; p < 2; p++)//for both collidePoints:
                    {
                        if (wallList[i].rect.Contains(collidePoints[p]))//if the point is within the wall:
                        {
                            collisionAtPoint[p] = true;//it collided at that point
                        }
                    }
                }
                else if (wallList[i].GetType() == typeof(WallPickup))//if the wall is a pickup:
                {
                    for (int p = 0; p < 2; p++)
                    {
                        if (wallList[i].rect.Contains(this.collidePoints[p]))
                        {
                            this.collisionAtPoint[p] = true;
                        }
                    }
                }
            }
            // Other enemies' horizRect count as well, so a neighbouring enemy acts as footing or
            // an obstacle just like a wall.
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (!enemyList[i].Equals(this))
                {
                    for (int p = 0; p < 2; p++)
                    {
                        if (enemyList[i].horizRect.Contains(this.collidePoints[p]))
                        {
                            this.collisionAtPoint[p] = true;
                        }
                    }
                }
            }
            // Position moves before gravity is added, so gravity only shows in the next frame's
            // step; while vaccuumed is set, no gravity builds up.
            this.position += this.velocity;
            if (!vaccuumed)
            {
                this.velocity.Y += this.gravity;
            }
            rectUpdate();
            // A charge gives acceleration 2 and top speed 18 for its 30 frames, and the frame it
            // reaches 0 starts a 120-frame cooldown; outside a charge, 0.3 and 6 are restored.
            if (chargeTimer > 0)
            {
                chargeTimer--;
                acceleration = 2;
                maxSpeed = 18;
                if (chargeTimer == 0)
                {
                    cooldown = 120;
                }
            }
            else
            {
                acceleration = 0.3f;
                maxSpeed = 6;
            }
            if (cooldown > 0)
            {
                cooldown--;
            }
            if (playerSighted)
            {
                // A nearest player is chosen only while closestPlayer is null, so the first pick
                // is kept on later frames even if another player gets closer.
                if (closestPlayer == null)
                {
                    float d = float.MaxValue;
                    for (int i = 0; i < playerList.Count; i++)
                    {
                        if (Vector2.Distance(Center, playerList[i].Center) < d)
                        {
                            d = Vector2.Distance(Center, playerList[i].Center);
                            closestPlayer = playerList[i];
                        }
                    }
                }
                // Turning around cancels any running charge and starts a full 120-frame cooldown,
                // so a player who jumps over it cannot be charged at right away.
                if (closestPlayer.Center.X > Center.X)
                {
                    if (rightFacing == false)
                    {
                        chargeTimer = 0;
                        cooldown = 120;
                        rightFacing = true;
                    }
                }
                else if (rightFacing)
                {
                    chargeTimer = 0;
                    cooldown = 120;
                    rightFacing = false;
                }
                // A charge starts only when the player is under 400 pixels away horizontally, the
                // enemy is on the ground, and neither a charge nor a cooldown is running.
                if (Math.Abs(closestPlayer.Center.X - Center.X) < 400 && onGround && chargeTimer == 0 && cooldown == 0)
                {
                    chargeTimer = 30;
                }
                // Point 0 inside something means there is footing at the stopping distance, and
                // point 1 clear means nothing blocks at foot height; if either fails, the enemy
                // brakes instead of walking.
                if (!collisionAtPoint[1] && collisionAtPoint[0] && onGround)//if facing an obstacle at a reasonable height and on ground:
                {
                        MovementGround();
                }
                else
                {
                        SlowToStop();
                }
            }
            else
            {
                    SlowToStop();
            }
            // Every overlapping player takes damage in the same frame, 10 from a split half and 20
            // from a whole one, and the loop goes on after the first hit while the enemy marks
            // itself dead.
            for (int i = 0; i < playerList.Count; i++)
            {
                if (this.rect.Intersects(playerList[i].rect))
                {
                    playerList[i].Damage(separated ? 10 : 20);
                    alive = false;
                }
            }
        }
    }
}
