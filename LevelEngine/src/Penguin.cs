/*
 * A Penguin enemy that patrols, spots a player, draws its gun and fires a volley. In Moving it
 * walks back and forth within 1024 pixels of where it stood on its first update, and reverses when
 * the collisionAtPoint flags call for it. It marks a player as sighted within 512 pixels and a
 * 320-pixel vertical band. Whenever its random roll is 0.5 or less, it enters gunOut and picks one
 * of three shooting animations from the angle to the player. gunOut holds the drawn gun, then
 * Shooting fires and returns to Moving. Shoot reads the current shooting animation to choose the
 * muzzle offset and aim angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LevelEngine
{
    public class Penguin : Enemy
    {
        int maxRefireRate;
        float refire;
        public float pointAngle;
        Player target;
        int shotCount;
        /// <summary>
        /// Shooting calls Shoot eight times per update, but shotCount only rises after those calls.
        /// maxRefireRate is 0 and refire is reset to 0 after each shot. Together these let a full
        /// eight-bullet volley through on the first Shooting update and block later ones.
        /// </summary>
        int maxShotCount = 1;
        /// <summary>
        /// Starts at 60, which is already past the 30-update hold in gunOut, so the first draw goes
        /// straight to Shooting once frame 2 is reached. Later draws begin from 0, because leaving
        /// Shooting resets it.
        /// </summary>
        int idleTimer = 60;
        float initialPositionX;
        float walkingDistanceMax = 1024;

        enum State
        {
            Moving, gunOut, Shooting
        }

        State state;
        public Vector2 bulletStartOffset;
        FrameAnimation walking;
        FrameAnimation[] shooting = new FrameAnimation[3];

        public Penguin(Texture2D texture, Texture2D bulletTexture, float X, float Y)
        {
            sprite = texture;
            initialPositionX = position.X = X;
            position.Y = Y;
            gravity = 0.5f;
            acceleration = 0.75f;
            initMaxSpeed = maxSpeed = 3.0f;
            ordnanceTextures.Add(bulletTexture);
            damage = 1.0f;
            rect.Width = 64;
            rect.Height = 128;
            action.Add(0);
            timer.Add(0);
            Constructor();

            walking = new FrameAnimation(4, 128, 128, 0, 0);
            walking.FramesPerSecond = 8;

            shooting[0] = new FrameAnimation(3, 128, 126, 0, 258);
            shooting[0].FramesPerSecond = 3;
            shooting[1] = new FrameAnimation(3, 192, 126, 0, 130);
            shooting[1].FramesPerSecond = 3;
            shooting[2] = new FrameAnimation(3, 128, 126, 0, 386);
            shooting[2].FramesPerSecond = 3;

            currentAnim = walking;
        }

        void Shoot(Texture2D texture, List<Ordnance> ordnanceList, List<Player> playerList)
        {
            if (refire >= maxRefireRate && playerList.Count > 0 && shotCount < maxShotCount)
            {
                idleTimer = 0;
                // Picks the first player whose centre distance equals the smallest distance, so
                // ties go to the earlier list entry. The Count check above guarantees the list is
                // not empty.
                target = playerList.First(item => Vector2.Distance(item.Center, Center)
                    == playerList.Min(item2 => Vector2.Distance(item2.Center, Center)));

                    if (currentAnim == shooting[0])
                    {
                        bulletStartOffset.X = (rightFacing ? 58 : -58);
                        bulletStartOffset.Y = -37;
                        pointAngle = (rightFacing ? -45 : -135);
                    }
                    else if (currentAnim == shooting[1])
                    {
                        bulletStartOffset.X = (rightFacing ? 70 : -70);
                        bulletStartOffset.Y = 10;
                        pointAngle = (rightFacing ? 0 : -180);
                    }
                    else if (currentAnim == shooting[2])
                    {
                        bulletStartOffset.X = (rightFacing ? 43 : -43);
                        bulletStartOffset.Y = 62;
                        pointAngle = (rightFacing ? 45 : 135);
                    }

                // The spread term gives an angle within 8 on either side of pointAngle. The fifth
                // argument ranges from 24 to 27.
                bullet bullet = new bullet(texture, Center.X + bulletStartOffset.X, Center.Y + bulletStartOffset.Y,
                                    pointAngle - (float)(random.NextDouble() * 16) + 8,
                                    24 + random.Next(4), damage, 0, 0f, 8);
                bullet.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(bullet);
                refire = 0;
                fired = true;
            }
            else refire += freezeCoeff;
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList,
                    List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            closestPlayer = ClosestPlayer(playerList);

            if (!playerPositionChecked)
            {
                if (PlayerIsRight(closestPlayer)) rightFacing = true;
                else rightFacing = false;
                playerPositionChecked = true;
                // The patrol centre comes from the position at the first update, replacing the
                // value set in the constructor.
                initialPositionX = position.X;
            }

            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);


            position += velocity;
            if (!vaccuumed) velocity.Y += gravity;
            rectUpdate();

            switch (state)
            {
                case State.Moving:

                    if ((!collisionAtPoint[2] && !collisionAtPoint[0] && onGround) || collisionAtPoint[1])
                        rightFacing = !rightFacing;
                    currentAnim = walking;
                    walking.FramesPerSecond = 8 * freezeCoeff;

                    if (!playerSighted)
                    {
                        // Until a player is sighted, the patrol turns back at 1024 pixels on
                        // either side. For example, a penguin starting at X 2000 heads right again
                        // once X drops to 976.
                        if (position.X < initialPositionX && position.X <= initialPositionX - walkingDistanceMax)
                            rightFacing = true; else if (position.X > initialPositionX && position.X >= initialPositionX + walkingDistanceMax)
                            rightFacing = false;
                        if (Vector2.Distance(closestPlayer.Center, Center) <= 512 && closestPlayer.rect.Bottom >= Center.Y - 320 && closestPlayer.rect.Top <= Center.Y + 320)
                            playerSighted = true;
                    }                        

                    spriteOffset.X = -32;
                    spriteOffset.Y = 0;

                    // action[0] is re-rolled every 15 to 44 updates. Only rolls of 0.5 or less
                    // start a draw.
                    if (timer[0] <= 0)
                    {
                        action[0] = random.NextDouble();
                        timer[0] = 15 + random.Next(30);
                    }
                    else timer[0]--;

                    if (PlayerWithinFacingDistanceAndVisible(512, closestPlayer) && playerSighted) SlowToStop();
                    else
                        MovementGround();

                    if (playerSighted && action[0] <= 0.5 && !vaccuumed &&
                        (closestPlayer.rect.Bottom >= Center.Y - 320 && closestPlayer.rect.Top <= Center.Y + 320))
                    {
                        state = State.gunOut;
                        velocity = Vector2.Zero;
                        rightFacing = PlayerIsRight(closestPlayer);
                        // Screen Y grows downward, so a positive angle means the player is below.
                        // Bounds of about 0.52 and 2.62 radians (30 and 150 degrees) split the
                        // cases. A player straight below gives about 1.57 and selects shooting[2],
                        // whose muzzle offset is lowest. Between -0.52 and -2.62 selects
                        // shooting[0]. Anything nearer horizontal selects shooting[1].
                        double angle = Math.Atan2(closestPlayer.Center.Y - Center.Y, closestPlayer.Center.X - Center.X);

                        if (angle > 0.5235987901687622 && angle < (2.617993950843811)) 
                            currentAnim = shooting[2];
                        else if (angle < -0.5235987901687622 && angle > -2.617993950843811) 
                            currentAnim = shooting[0];
                        else 
                        { 
                            currentAnim = shooting[1];
                            // shooting[1] frames are 192 pixels wide against 128 for the other
                            // animations, so facing left shifts the sprite a further 64 pixels.
                            if (!rightFacing) spriteOffset.X = -96;
                        }

                        spriteOffset.Y = 2;
                        currentAnim.CurrentFrame = 0;
                        currentAnim.FramesPerSecond = 3;
                    }

                    break;

                case State.gunOut:
                    // Frame 2 is the last of the three draw frames. Setting FramesPerSecond to 0
                    // holds it there while idleTimer counts to 30.
                    if (currentAnim.CurrentFrame == 2)
                    {
                        currentAnim.FramesPerSecond = 0;
                        idleTimer++;
                        if (currentAnim == shooting[1])
                        {
                            if (!rightFacing) spriteOffset.X = -96;
                            else spriteOffset.X = -32;
                        }
                        if (idleTimer >= 30)
                        {
                            shotCount = 0;
                            idleTimer = 0;
                            state = State.Shooting;
                            velocity = Vector2.Zero;
                        }
                    }
                    break;

                case State.Shooting:
                    for (int i = 0; i < 8; i++)
                        Shoot(ordnanceTextures[0], ordnanceList, playerList);

                    shotCount++;
                    idleTimer++;

                    if (idleTimer >= 15)
                    {
                        idleTimer = 0;
                        // Setting action[0] to 1.0 blocks another draw until timer[0] runs out and
                        // re-rolls it.
                        action[0] = 1.0;
                        state = State.Moving;
                    }
                    break;

            }
            // A stopped penguin in Moving shows frame 1 as its standing pose instead of advancing
            // the walk.
            if (state != State.Moving || velocity.X != 0)
                currentAnim.Update(gameTime);
            else currentAnim.CurrentFrame = 1;
        }
    }
}
