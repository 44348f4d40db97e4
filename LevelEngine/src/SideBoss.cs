/*
 * Defines four scripted enemies built on Enemy, each driven by its own Update that calls the base
 * Update. The first is a bomber that crosses the screen once and fires a fixed burst. The second
 * is a turret-like siege tower that fires paired flaming shots at players in range. The third is
 * an unkillable crusher that drops when a player comes within 128 pixels horizontally and then
 * climbs back. The last is a plant that pins a nearby player and hits them three times. Most
 * delays are counted in Update calls, kept in int fields or the timer list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    /// <summary>
    /// Makes a single bombing run. It enters from the screen edge nearer its spawn X, opens its bay
    /// after 60 frames, fires its quota of bullets and closes the bay. It then flies on until it
    /// passes the far edge, where it clears alive.
    /// </summary>
    public class B29Bomber : Enemy
    {
        /// <summary>
        /// Grows by freezeCoeff on each Shoot call that does not fire. A shot needs it to reach
        /// maxRefireRate.
        /// </summary>
        float refire = 0f;
        public int maxRefireRate = 20;
        float pointAngle;
        Player target;
        int shotCount = 0;
        int maxShotCount = 15;
        public State state = State.Flying;

        FrameAnimation animFlying;
        FrameAnimation animDropBombs;

        /// <summary>
        /// Counts Flying frames up to 60 and is never reset, and neither is shotCount, so once the
        /// quota is spent the bomber stays in Flying.
        /// </summary>
        int stateTimer = 0;

        public enum State
        {
            Flying,
            Attacking,
            OpenBay
        }

        public B29Bomber(Texture2D texture, Texture2D bulletTexture)
        {
            sprite = texture;

            HP = HP;

            gravity = 0;

            acceleration = 5f;
            maxSpeed = 5f;
            initMaxSpeed = maxSpeed;

            ordnanceTextures.Add(bulletTexture);

            material = mat.mechanical;

            rect.Width = 496;
            rect.Height = 64;
            spriteOffset.X = -4f;
            spriteOffset.Y = -96f;

            animFlying = new FrameAnimation(4, 512, 198, 0, 0);
            animFlying.FramesPerSecond = 16;
            animDropBombs = new FrameAnimation(4, 512, 198, 0, 198);
            animDropBombs.FramesPerSecond = 4;

            currentAnim = animFlying;

            Constructor();
        }

        private void Shoot(List<Ordnance> ordnanceList, List<Player> playerList)
        {
            bullet bullet;
            // Fires at most one bullet per call, and only when a player is present, refire has
            // reached its limit and shots remain.
            if (refire >= maxRefireRate && playerList.Count > 0 && shotCount < maxShotCount)
            {
                //sets target to the closest player
                target = playerList.Where(item => Vector2.Distance(item.Center, this.Center) == playerList.Min(item2 => Vector2.Distance(item2.Center, Center))).First();

                //sets the angle that the bullets will fly at
                pointAngle = (rightFacing) ? 30 : -210;

                // The bullet starts 120 pixels ahead of the centre on the facing side and 36
                // pixels below it.
                bullet = new bullet(ordnanceTextures[0], Center.X + ((rightFacing) ? 120 : -120), Center.Y + 36f, pointAngle, 4, damage, 0, 0.25f, 16);
                bullet.centerOffset.X = 50f;
                bullet.centerOffset.Y = 17f;

                bullet.explodeImpact = true;

                bullet.origin = Ordnance.Origin.enemy;
                ordnanceList.Add(bullet);
                // Resetting refire and counting the shot here limits the burst to maxShotCount
                // bullets, 15 by default.
                refire = 0;
                fired = true;
                shotCount++;
            }
            else
            {
                refire += freezeCoeff;
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            closestPlayer = ClosestPlayer(playerList);

            // Runs on the first Update only, so the spawn X set by the level picks the side. Left
            // of screen centre puts it fully off the left edge facing right; otherwise it starts
            // just off the right edge facing left. Either way it sits at a random 128 to 223
            // pixels below the screen top.
            if (!playerPositionChecked)
            {
                if (position.X < Engine.ScreenRect.Center.X)
                {
                    position.X = Engine.ScreenRect.Left - rect.Width;
                    rightFacing = true;
                }
                else
                {
                    position.X = Engine.ScreenRect.Right;
                    rightFacing = false;
                }
                position.Y = Engine.ScreenRect.Top + random.Next(128, 224);

                playerPositionChecked = true;
            }

            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            position += velocity;
            rectUpdate();

            MovementGround();

            // The states cycle Flying, OpenBay, Attacking, then Flying again. OpenBay waits for
            // the door animation's last frame and freezes it there. Attacking shoots until the
            // quota is spent, then plays the door animation backward to frame 0 before switching
            // back to flying.
            switch (state)
            {
                case State.Flying:
                    if (stateTimer < 60)
                    {
                        stateTimer++;
                    }
                    else if (shotCount < maxShotCount)
                    {
                        state = State.OpenBay;
                        currentAnim = animDropBombs;
                    }
                    break;
                case State.OpenBay:
                    if (currentAnim.CurrentFrame == currentAnim.frames.Length - 1)
                    {
                        currentAnim.playAnimation = false;
                        state = State.Attacking;
                    }
                    break;
                case State.Attacking:
                    if (shotCount < maxShotCount)
                    {
                        Shoot(ordnanceList, playerList);
                    }
                    else if (currentAnim.CurrentFrame > 0)
                    {
                        currentAnim.playAnimation = true;
                        currentAnim.playForward = false;
                    }
                    else
                    {
                        state = State.Flying;
                        currentAnim = animFlying;
                    }
                    break;
            }

            // Only the edge it flies toward removes it, so starting just beyond the opposite edge
            // does not kill it at once.
            if ((rightFacing && position.X > Engine.ScreenRect.Right) ||
                (!rightFacing && position.X < Engine.ScreenRect.Left - rect.Width))
            {
                alive = false;
            }

            currentAnim.Update(gameTime);
        }
    }

    /// <summary>
    /// Walks nowhere, since its acceleration and maxSpeed are zero, but still falls under gravity
    /// and collides with walls. It turns slowly toward the closest player and fires two flaming
    /// shots when a player is in range. Anyone who touches it is hurt and knocked back.
    /// </summary>
    public class SiegeTower : Enemy
    {
        int range;
        bool loaded = true;

        /// <summary>
        ///     Creates an instance of a siegetower.
        /// </summary>
        /// <param name="sprite">The texture that will be used for the sprite of the siegetower.</param>
        /// <param name="X">The X coordinate of the siegetower.</param>
        /// <param name="Y">The Y coordinate of the siegetower.</param>
        public SiegeTower(Texture2D sprite, Texture2D arrowSprite, int X, int Y)
        {
            this.sprite = sprite;
            position.X = X;
            position.Y = Y;

            gravity = 0.5f;
            acceleration = 0f;
            maxSpeed = 0;
            initMaxSpeed = maxSpeed;

            ordnanceTextures.Add(arrowSprite);

            damage = 7f;
            // Reach grows 128 pixels per difficulty level; difficulty 2 gives 1216 + 256 = 1472.
            range = 1216 + (Engine.difficulty * 128);

            rightFacing = false;

            material = mat.mechanical;

            vaccuumable = false;

            rect.Width = 146;
            rect.Height = 246;
            spriteOffset.X = -41f;
            spriteOffset.Y = -1f;

            currentAnim = new FrameAnimation(1, sprite.Width, sprite.Height, 0, 0);
            currentAnim.playAnimation = false;

            // timer[0] counts frames spent facing away from the closest player, and timer[1]
            // counts the reload.
            timer.Add(0f);
            timer.Add(0f);
            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            UpdateCollisionPoints(wallList);
            WallSlantCollisions(wallList);
            WallCollideHoriz(wallList);
            WallCollideVert(wallList);
            //all movement is now based on velocity
            position += velocity;

            //gravity isn't implemented in velocity for collision detection reasons. Thus, it needs to be added here.
            if (!vaccuumed)
            {
                velocity.Y += gravity;
            }

            rectUpdate();

            SlowToStop();

            closestPlayer = ClosestPlayer(playerList);

            // The tower turns only after the closest player has stayed on its other side for 20
            // frames in a row. Any frame where the facing already matches resets the count, so
            // brief crossings do not turn it.
            if (rightFacing != PlayerIsRight(closestPlayer))
            {
                timer[0]++;
                if (timer[0] >= 20)
                {
                    rightFacing = PlayerIsRight(closestPlayer);
                }
            }
            else
            {
 
                timer[0] = 0;
            }

            // After a volley, timer[1] counts up to 30. The next call reloads without firing and
            // the one after may fire, so volleys are at least 32 frames apart.
            if (!loaded)
            {
                if (timer[1] < 30)
                {
                    timer[1]++;
                }
                else
                {
                    loaded = true;
                    timer[1] = 0;
                }
            }
            else if (PlayerWithinRange(range, playerList) && closestPlayer.rect.Bottom > rect.Top)
            {
                // Fires only while the closest player's bottom is below the tower's top. Both
                // shots leave 100 pixels out on the facing side, one 50 above centre and one 40
                // below. Each adds a random 0 to 4 to its base angle, -7 facing right or -177
                // facing left. The exclusive upper bound of random.Next gives the upper shot 24 or
                // 25 and the lower shot 20 to 23 for the same argument.
                bullet bullet = new bullet(ordnanceTextures[0], Center.X + ((rightFacing) ? 100 : -100), Center.Y - 50f, ((rightFacing) ? -7 : -177) + (float)(random.NextDouble() * 4), random.Next(24, 26), damage, 0, 0.3f, 8);
                bullet.centerOffset.X = 83f;
                bullet.centerOffset.Y = 5.5f;
                bullet.origin = Ordnance.Origin.enemy;
                bullet.flaming = true;
                ordnanceList.Add(bullet);
                bullet = new bullet(ordnanceTextures[0], Center.X + ((rightFacing) ? 100 : -100), Center.Y + 40f, ((rightFacing) ? -7 : -177) + (float)(random.NextDouble() * 4), random.Next(20, 24), damage, 0, 0.3f, 8);
                bullet.centerOffset.X = 83f;
                bullet.centerOffset.Y = 5.5f;
                bullet.origin = Ordnance.Origin.enemy;
                bullet.flaming = true;
                ordnanceList.Add(bullet);
                loaded = false;
            }
            // Uses the same -41 as the constructor when facing left and 0 when facing right.
            spriteOffset.X = ((rightFacing)? 0 : -41);
            for (int i = 0; i < playerList.Count; i++)
            {
                // Each touching, living player takes 1 damage and is thrown at speed 15 away from
                // the middle of the tower's top edge.
                if (playerList[i].respawnTimer == 0 && rect.Intersects(playerList[i].rect))
                {
                    playerList[i].Damage(1);
                    double angle = Math.Atan2(playerList[i].rect.Center.Y - rect.Top, playerList[i].rect.Center.X - rect.Center.X);
                    playerList[i].velocity.X = (float)Math.Cos(angle) * 15;
                    playerList[i].velocity.Y = (float)Math.Sin(angle) * 15;
                }
            }
        }
    }

    /// <summary>
    ///     A miniboss that acts as a trap. Does overwhelming massive amounts of damage.
    /// </summary>
    public class Thwomp : Enemy
    {
        public bool playerIsNear;
        int delayTimer;

        Vector2 defaultPosition;
        bool defaultPositionChecked = false;

        public WallStandard platform;

        State state = State.Waiting;

        FrameAnimation waiting;
        FrameAnimation slamming;

        public int maxDelayTimer = 90;

        enum State
        {
            Slamming,
            OnGround,
            Waiting
        }

        /// <summary>
        /// Y is shifted down by 10 to cancel the sprite offset. HP is positive infinity, which
        /// subtracting any finite damage leaves unchanged, and both float Damage overloads do
        /// nothing.
        /// </summary>
        public Thwomp(Texture2D texture, float X, float Y)
        {
            sprite = texture;
            spriteOffset.Y = -10;

            position.X = X;
            position.Y = Y - spriteOffset.Y;
            gravity = 0.5f;
            HP = float.PositiveInfinity;
            acceleration = 0.5f;
            initMaxSpeed = maxSpeed = 5;

            damage = 2f;
            vaccuumable = false;

            // This value is provisional: Update captures the position again on its first call, so
            // a position set after construction becomes the rest height.
            defaultPosition = position;

            //defines the platform that the thwomp stomps on
            platform = new WallStandard(position / 64);
            // The 190 by 30 platform is kept by Update on the thwomp's top, one pixel in from the
            // left, so it moves with the thwomp.
            platform.rect.Width = 190;
            platform.rect.Height = 30;
            platform.shootThrough = false;

            rect.Width = 192;
            rect.Height = 182;

            for (int i = 0; i < 2; i++)
            {
                action.Add(0);
                timer.Add(random.Next(60));
            }

            waiting = new FrameAnimation(1, 192, 192, 0, 192);
            waiting.FramesPerSecond = 0f;

            slamming = new FrameAnimation(1, 192, 192, 0, 0);
            slamming.FramesPerSecond = 0f;

            currentAnim = waiting;

            Constructor();
        }

        public override void Damage(float damage, Player player)
        {
            //does nothing
        }

        public override void Damage(float damage)
        {
            //does nothing
        }

        /// <summary>
        /// Skips the thwomp's own platform, which Update places overlapping its top and which would
        /// otherwise stop it at once. A solid standard wall stops it from above or below and ends
        /// the scan. A jump-through wall stops only downward motion, and only while the thwomp's
        /// bottom is above the wall's bottom. A pickup block resting on ground acts as solid; one
        /// that is not held and has a player set is pinned on top of the thwomp, sunk 0.5 pixels.
        /// </summary>
        public override void WallCollideVert(List<Wall> wallList)
        {
            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i] is WallStandard && !wallList[i].Equals(platform))
                {
                    if (!wallList[i].jumpThrough)
                    {
                        if (velocity.Y != 0 && vertRect.Intersects(wallList[i].rect))
                        {
                            if (Center.Y > wallList[i].rect.Center.Y)
                            {
                                position.Y = wallList[i].position.Y + wallList[i].rect.Height;
                            }
                            else
                            {
                                position.Y = wallList[i].position.Y - rect.Height;
                                onGround = true;
                            }
                            velocity.Y = 0;
                            rectUpdate();
                            // Returning here means at most one solid standard wall is resolved per
                            // call.
                            return;
                        }
                    }
                    else
                    {
                        if (velocity.Y > 0 && vertRect.Intersects(wallList[i].rect) && vertRect.Bottom < wallList[i].rect.Bottom
                            && rect.Left < wallList[i].rect.Right && rect.Right > wallList[i].rect.Left)
                        {
                            position.Y = wallList[i].position.Y - rect.Height;
                            onGround = true;
                            velocity.Y = 0;
                            rectUpdate();
                        }
                    }
                }
                else if (wallList[i] is WallPickup)
                {
                    WallPickup block = (WallPickup)wallList[i];
                    if (vertRect.Intersects(block.rect) && !block.stuckEnemies.Contains(this))
                    {
                        if (block.OnGround)
                        {
                            if (Center.Y > block.rect.Center.Y)
                            {
                                position.Y = wallList[i].position.Y + wallList[i].rect.Height;
                            }
                            else
                            {
                                position.Y = block.position.Y - rect.Height;
                                onGround = true;
                            }
                            velocity.Y = 0;
                            rectUpdate();
                        }
                        else if (!block.held && block.player != null)
                        {
                            block.velocity.X = block.velocity.Y = 0;
                            block.position.Y = position.Y - block.rect.Height + 0.5f;
                            block.rectUpdate();
                        }
                    }
                }
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            if (!defaultPositionChecked)
            {
                defaultPosition = position;
                defaultPositionChecked = true;
            }

            // Contact always knocks a player back at speed 18 away from the middle of the top
            // edge. It deals damage only when the player's position Y is greater than the
            // thwomp's.
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i].respawnTimer == 0 && rect.Intersects(playerList[i].rect))
                {
                    if (playerList[i].position.Y > position.Y)
                    {
                        playerList[i].Damage(damage);
                    }
                    double angle = Math.Atan2(playerList[i].rect.Center.Y - rect.Top, playerList[i].rect.Center.X - rect.Center.X);
                    playerList[i].velocity.X = (float)Math.Cos(angle) * 18;
                    playerList[i].velocity.Y = (float)Math.Sin(angle) * 18;
                }
            }

            // The thwomp itself, if it is in enemyList, intersects its own rect, but its Damage
            // override ignores the hit.
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (rect.Intersects(enemyList[i].rect))
                {
                    enemyList[i].Damage(damage);
                }
            }

            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            // A player counts as near when their centre is less than 128 pixels to either side
            // horizontally; height is ignored.
            playerIsNear = false;
            for (int i = 0; i < playerList.Count; i++)
            {
                if (Center.X + 128 > playerList[i].Center.X && Center.X - 128 < playerList[i].Center.X)
                {
                    playerIsNear = true;
                }
            }

            // Vertical collision is checked before the move. The platform is placed afterward so
            // it matches where the thwomp ends the frame.
            WallCollideVert(wallList);
            position += velocity;
            platform.position = position + spriteOffset;
            platform.position.X += 1;
            platform.rect.Y = (int)(position.Y + spriteOffset.Y);
            platform.rect.X = (int)(position.X) + 1;
            // The states cycle Waiting, Slamming, OnGround, then Waiting again, with each wait
            // lasting maxDelayTimer frames, 90 by default.
            switch (state)
            {
                case State.Waiting:
                    if (delayTimer < maxDelayTimer)
                    {
                        delayTimer++;
                    }

                    // The wait must finish before a nearby player can trigger a slam, so it cannot
                    // fall again sooner than maxDelayTimer frames after returning.
                    if (playerIsNear && delayTimer >= maxDelayTimer)
                    {
                        delayTimer = 0;
                        state = State.Slamming;
                    }
                    break;
                case State.Slamming:
                    // Until WallCollideVert reports ground, this adds acceleration to the falling
                    // speed each frame; at 0.5 that is 5 after 10 frames.
                    if (onGround)
                    {
                        velocity = Vector2.Zero;
                        state = State.OnGround;
                        fired = true;
                    }
                    else
                    {
                        currentAnim = slamming;
                        velocity.Y += acceleration;
                    }
                    break;
                case State.OnGround:
                    if (delayTimer < maxDelayTimer)
                        delayTimer++;

                    if (delayTimer >= maxDelayTimer)
                    {
                        // While below the rest height it climbs, gaining acceleration of upward
                        // speed per frame. The first climbing frame clears onGround and lifts one
                        // pixel off the floor. Once at or above the rest height it snaps exactly
                        // to it, stops, resets the delay and waits.
                        if (position.Y > defaultPosition.Y) //Is it raising in position?
                        {
                            if (onGround) //Has it been raised off the ground before?
                            {
                                onGround = false;
                                position.Y -= 1;
                            }

                            velocity.Y -= acceleration;
                        }
                        else
                        {
                            currentAnim = waiting;
                            delayTimer = 0;
                            velocity.Y = 0;
                            position.Y = defaultPosition.Y;

                            state = State.Waiting;
                        }
                    }
                    break;
            }

            rectUpdate();
            currentAnim.Update(gameTime);

        }
    }

    /// <summary>
    /// A rooted plant that takes a quarter of incoming damage while idle. After a cooldown it grabs
    /// a player within 160 pixels, holds them in place, hits them three times and then throws them
    /// away.
    /// </summary>
    public class SunFlower : Enemy
    {
        public enum State
        {
            Standby,
            Attacking
        }
        public State state;
        Player target;
        Vector2 targetPos;
        FrameAnimation standby = new FrameAnimation(2, 128, 127, 0, 1);
        FrameAnimation attacking = new FrameAnimation(5, 128, 127, 0, 129);
        float armor;
        public int timesToDealDamage = 3;

        public SunFlower(Texture2D texture, int x, int y)
        {
            sprite = texture;

            rect.Width = 64;
            rect.Height = 120;

            damage = 10f;
            // Armor is the fraction of damage removed, so 0.75 lets 40 damage through as 10. It
            // drops to 0 during an attack and returns to 0.75 afterward.
            armor = 0.75f;

            position.X = x;
            position.Y = y + 8;
            spriteOffset.X = -32;
            spriteOffset.Y = -8;

            vaccuumable = false;

            standby.FramesPerSecond = 1;
            // The attack frames are set by hand in Update rather than played.
            attacking.playAnimation = false;

            currentAnim = standby;
            // timer[0] starts at 100, so the first grab can happen 50 frames in, while later grabs
            // need a full 150 frames after each release.
            timer.Add(100);
            Constructor();
        }

        /// <summary>
        /// Scales the ordnance's own damage field before passing it on, so the base class works
        /// with the reduced figure.
        /// </summary>
        public override void Damage(Ordnance ord)
        {
            ord.damage *= 1f - armor;
            base.Damage(ord);
        }

        public override void Damage(float damage)
        {
            base.Damage(damage * (1f - armor));
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);

            closestPlayer = ClosestPlayer(playerList);
            rightFacing = PlayerIsRight(closestPlayer);

            switch (state)
            {
                case State.Standby:
                    timer[0]++;
                    // Needs both the cooldown and a closest player whose centre is nearer than 160
                    // pixels. The target's position is recorded so the attack can hold them there.
                    if (timer[0] >= 150 && Vector2.Distance(closestPlayer.Center, Center) < 160)
                    {
                        target = closestPlayer;
                        targetPos = target.position;

                        state = State.Attacking;
                        currentAnim = attacking;
                        currentAnim.CurrentFrame = 1;
                        timer[0] = 0;
                        armor = 0;
                    }
                    break;
                case State.Attacking:
                    timer[0]++;

                    // Rewriting position and zeroing velocity every frame pins the target for the
                    // whole attack.
                    target.position = targetPos;
                    target.velocity = Vector2.Zero;

                    // Timer values 1, 21 and 41 deal the three hits on frame 1, and 11, 31 and 51
                    // show frame 2. Values 19 and 39 fall inside this branch, so they cannot
                    // release early. After the last hit the release comes at 59, when the plant
                    // resets and throws the target at speed 12 away from its centre.
                    if (timesToDealDamage > 0)
                    {
                        if (timer[0] % 20 == 1)
                        {
                            timesToDealDamage--;
                            target.Damage(damage);
                            fired = true;
                            currentAnim.CurrentFrame = 1;
                        }
                        else if (timer[0] % 20 == 11)
                        {
                            currentAnim.CurrentFrame = 2;
                        }
                    }
                    else if(timer[0] % 20 == 11)
                    {
                        currentAnim.CurrentFrame = 2;
                    }
                    else if (timer[0] % 20 == 19)
                    {
                        state = State.Standby;
                        currentAnim = standby;
                        timesToDealDamage = 3;
                        armor = 0.75f;
                        timer[0] = 0;

                        double angle = Math.Atan2(target.Center.Y - Center.Y, target.Center.X - Center.X);
                        target.velocity.X = (float)Math.Cos(angle) * 12;
                        target.velocity.Y = (float)Math.Sin(angle) * 12;
                    }
                    break;
            }

            currentAnim.Update(gameTime);
        }
    }
}
