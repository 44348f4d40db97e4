/*
 * Defines the shared base for enemies: per-type stats, physics against walls, player detection,
 * damage scoring and drawing. A subclass sets its sprite and rect size, then calls Constructor,
 * which places the rectangles, fills stats through FilterEnemy and scales HP by Engine.difficulty
 * and Engine.playerCount. Each frame the game calls Update. Movement helpers change velocity, and
 * the wall collision methods push position back and call rectUpdate so later checks in the same
 * loop see corrected rectangles. The Damage overloads lower HP, flip alive and credit the dealing
 * player's statTracker with points derived from points and maxHP.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LevelEngine
{
    /// <summary>
    /// Abstract, so only subclasses exist; FilterEnemy checks the runtime subclass to give each one
    /// its base stats.
    /// </summary>
    public abstract class Enemy
    {
        public enum mat { organic, mechanical, virus };

        /// <summary>
        /// Passed straight to SpriteBatch.Draw as a uniform scale; it does not resize rect or any
        /// collision probe.
        /// </summary>
        public float spriteScale = 1;

        /// <summary>
        /// Supplies the source rectangle for Draw; Constructor builds a single-frame animation
        /// covering the whole sprite when a subclass leaves it null.
        /// </summary>
        public FrameAnimation currentAnim;
        public Texture2D sprite;  //Main texture for enemy
        /// <summary>
        /// Added to position only when drawing, so the texture can sit apart from the collision
        /// rect.
        /// </summary>
        public Vector2 spriteOffset = new Vector2();
        public Vector2 position, velocity;
        /// <summary>
        /// Recomputed by rectUpdate as the rect center, or as the average of the rectArray centers
        /// when that array is set.
        /// </summary>
        public Vector2 Center;
        public Player closestPlayer = null;  //The target! of the enemy.
        public Rectangle rect;  //rectangle of enemy sprite, used for collision.
        public Rectangle[] rectArray;  //Optional array of rectangles that can be used to define more complex shapes for collision.
        //If rectArray != null, then the rect field is insignificant.  Only rectArray will be used for collision!
        public Vector2[] rectArrayOffset;  //Optional offset array that must store an offset Vector2 for each element of rectArray.
        //Misalignment or incongruence between the rectArray and rectArrayOffset arrays will cause uncaught exceptions and crashes!!
        public Rectangle vertRect, horizRect;  //rectangles that are slightly smaller and added to the falling boolean to stop at the top of platforms.
        /// <summary>
        /// A 1 by 8 probe that rectUpdate places over the bottom 8 pixels at the rect's horizontal
        /// center; WallSlantCollisions tests slopes against it.
        /// </summary>
        public Rectangle slantRect = new Rectangle(0, 0, 1, 8);
        public Color color = Color.White;
        public List<Texture2D> ordnanceTextures = new List<Texture2D>();

        /// <summary>
        /// vaccuumed suppresses MovementGround and SlowToStop and lifts vertRect one pixel in
        /// rectUpdate.
        /// </summary>
        public bool vaccuumed, vaccuumable = true;
        //Determines whether the enemy is effected by vacuum

        public List<double> action = new List<double>();
        public List<float> timer = new List<float>();
        //Two lists that manipulate the action performed for the enemy.  Use timer.add() and action.add() to 
        //create new sequential actions to do and when to do it.  Associated actions and timers of the same
        //index value of each other will/should be added together!
        public bool hit, alive = true;
        /// <summary>
        /// Drives acceleration direction, probe placement, the facing check and the horizontal flip
        /// in Draw.
        /// </summary>
        public bool rightFacing;
        public bool playerSighted;  // more specifically, the enemy recognizes that the player is there.

        public int points = 50;  //Number of points associated with killing.

        public float gravity, acceleration;
        /// <summary>
        /// initMaxSpeed holds the unfrozen top speed; HitByFreeze rewrites maxSpeed as initMaxSpeed
        /// times freezeCoeff.
        /// </summary>
        public float initMaxSpeed, maxSpeed;
        /// <summary>
        /// FilterEnemy sets base values, then Constructor multiplies HP and copies it into maxHP;
        /// scoring in Damage divides by maxHP.
        /// </summary>
        public float maxHP, HP;
        public float damage;
        /// <summary>
        /// Stays between 0 and 1 in steps of 0.1 after HitByFreeze; 1 means no slowdown.
        /// </summary>
        public float freezeCoeff = 1;

        public bool onGround = false;
        /// <summary>
        /// Filled by UpdateCollisionPoints: index 0 is one pixel below the rect's bottom ahead of
        /// the enemy, index 1 is 65 pixels higher at the same X.
        /// </summary>
        public Point[] collidePoints = new Point[2];
        public bool[] collisionAtPoint = new bool[3] { false, false, false }; //0: left/right point, 1: up/down point, 2: standard foot point.
        public bool playerPositionChecked = false;
        public bool fired = false;

        public mat material;

        public bool superEnemy = false;

        public EnemyMelee melee;

        /// <summary>
        /// Order matters: rectUpdate runs first so horizRect and vertRect copy a rect already at
        /// position, so the subclass must have set rect's size beforehand; sprite must be non-null
        /// when currentAnim is left unset.
        /// </summary>
        public void Constructor()  //Initializes the enemy with all defaults.  Should be called in the child enemy class' constructor.
        {
            rectUpdate();
            horizRect = vertRect = rect;
            // horizRect is 2 pixels shorter and rectUpdate drops it 1 pixel, so it clears floor
            // and ceiling and only catches walls; vertRect is likewise 2 pixels narrower and
            // shifted 1 pixel in, so it only catches floors and ceilings.
            horizRect.Height = rect.Height - 2;
            vertRect.Width = rect.Width - 2;
            if (currentAnim == null) currentAnim = new FrameAnimation(1, sprite.Width, sprite.Height, 0, 0);
            // Base stats are written here before HP is scaled; subclasses not listed in
            // FilterEnemy keep whatever HP they set before calling.
            FilterEnemy();
            // Example: difficulty 1 with 2 players gives 1 + 0.5 + 0.5 = 2, so an Armadillo's 25
            // HP becomes 50. With Engine.playerCount still 0 the factor drops by 0.5, giving 0.5
            // at difficulty 0.
            float multiplyHP = 1 + Engine.difficulty * 0.5f + (Engine.playerCount - 1) * 0.5f;
            // maxHP is overwritten with the scaled HP, so any maxHP from FilterEnemy is replaced;
            // Armadillo's OriginalHP stays unscaled.
            maxHP = HP = HP * multiplyHP;
        }

        // how enemies collide against ordnance
        public virtual bool CheckOrdCollision(Ordnance ord)
        {
            // Each ordnance kind has its own hit test; when rectArray is set every listed
            // rectangle is tried and rect is ignored, and the first hit returns true.
            if (ord is Laser)
            {
                Laser las = (Laser)ord;
                if (rectArray == null)
                {
                    // A laser counts only where its end point lands, truncated to whole pixels.
                    if (rect.Contains((int)las.endPosition.X, (int)las.endPosition.Y))
                        return true;
                }
                else
                {
                    for (int i = 0; i < rectArray.Length; ++i)
                        if (rectArray[i].Contains((int)las.endPosition.X, (int)las.endPosition.Y))
                            return true;
                }
            }
            else if (ord is shield)
            {
                shield shld = (shield)ord;
                if (rectArray == null)
                {
                    // Shields are tested through their rRect rectangle rather than RectsColliding.
                    if (shld.rRect.Intersects(rect))
                        return true;
                }
                else
                {
                    for (int i = 0; i < rectArray.Length; i++)
                        if (shld.rRect.Intersects(rectArray[i]))
                            return true;
                }
            }

            //this is the catchall for collisions for bullets and such
            else
            {
                if (rectArray == null)
                {
                    if (ord.RectsColliding(rect))
                        return true;
                }
                else
                {
                    for (int i = 0; i < rectArray.Length; ++i)
                        if (ord.RectsColliding(rectArray[i]))
                            return true;
                }
            }

            return false;
        }

        public void rectUpdate()  //Called after the enemy position is updated in the Enemy class' Update() method.  Updates each rectangle's position to be current.
        {
            // Single-rect enemies snap rect to position truncated to ints; the fractional part
            // stays only in position.
            if (rectArray == null)
            {
                rect.X = (int)position.X;
                rect.Y = (int)position.Y;
                Center.X = rect.Center.X;
                Center.Y = rect.Center.Y;
            }
            else
            {
                // Zeroed because the loop below accumulates the sub-rectangle centers into it.
                Center = Vector2.Zero;
                for (int i = 0; i < rectArray.Length; i++)
                {
                    if (rightFacing)
                        rectArray[i].X = (int)(position.X + rectArrayOffset[i].X);
                    else
                        rectArray[i].X = (int)(position.X + rectArrayOffset[i].X);

                    rectArray[i].Y = (int)(position.Y + rectArrayOffset[i].Y);

                    Center.X += rectArray[i].Center.X;
                    Center.Y += rectArray[i].Center.Y;
                }
                // Example: centers (10,20) and (30,40) sum to (40,60) and average to (20,30).
                Center /= rectArray.Length;

                // Wall, slope and probe code use rect, so with a rectArray they act on its first
                // element only.
                rect = rectArray[0];
            }

            // horizRect sits where rect would be after one more step of velocity plus
            // acceleration, so walls are caught before the enemy overlaps them.
            horizRect.X = (int)(rect.X + velocity.X + acceleration);
            horizRect.Y = rect.Y + 1;

            vertRect.X = rect.X + 1;
            // Offset by the vertical velocity plus one pixel, so a standing enemy with zero
            // velocity still overlaps the floor directly below.
            vertRect.Y = (int)(rect.Y + velocity.Y + 1);
            if (vaccuumed)
                vertRect.Y--;

            // Placed on the horizontal center line, covering the last 8 pixels above the rect's
            // bottom.
            slantRect.X = rect.Center.X;
            slantRect.Y = rect.Bottom - 8;
        }

        /// <summary>
        /// Snaps the enemy onto slopes; only WallSlant entries count, and only when the rect's
        /// center X lies within the slope's horizontal span.
        /// </summary>
        public void WallSlantCollisions(List<Wall> wallList)
        {

            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i] is WallSlant)
                {
                    WallSlant wall = (WallSlant)wallList[i];

                    if (rect.Center.X >= wall.rect.Left && rect.Center.X <= wall.rect.Right)
                    {
                        if (wall.rRect.Intersects(slantRect))
                        {
                            onGround = true;
                            velocity.Y = 0;
                            position.Y = wall.position.Y - 1;

                            // Surface height follows center X one pixel per pixel. Example with
                            // slopeDown, slope at (128,256), rect height 64, center X 160: 255 +
                            // 32 - 64 = 223, so the feet sit at 287. Otherwise the +64 puts the
                            // surface 64 pixels below the wall's Y at its left edge, rising to the
                            // right. rect is not refreshed here; the next rectUpdate picks up the
                            // new position.
                            position.Y += wall.slopeDown ? rect.Center.X - wall.position.X - rect.Height : wall.position.X - rect.Center.X - rect.Height + 64;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves vertical overlaps with solid, jump-through and pickup walls; each correction
        /// calls rectUpdate so later walls in the same loop test the corrected rectangles.
        /// </summary>
        public virtual void WallCollideVert(List<Wall> wallList)
        {

            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i] is WallStandard)
                {
                    if (!wallList[i].jumpThrough)
                    {
                        // Solid walls are tested only while moving vertically; an enemy whose
                        // center is below the wall's center is pushed under it, otherwise it lands
                        // on top and is grounded.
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
                        }
                    }
                    else if (velocity.Y > 0 && vertRect.Intersects(wallList[i].rect) && vertRect.Bottom < wallList[i].rect.Bottom && rect.Left < wallList[i].rect.Right && rect.Right > wallList[i].rect.Left)
                    {
                        // Jump-through walls stop the enemy only while falling, with vertRect's
                        // bottom still above the wall's bottom and rect overlapping it
                        // horizontally, so the enemy can rise through from below and land on top.
                        position.Y = wallList[i].position.Y - rect.Height;
                        onGround = true;
                        velocity.Y = 0;
                        rectUpdate();
                    }
                }
                else if (wallList[i] is WallPickup)
                {
                    WallPickup wall = (WallPickup)wallList[i];

                    // Pickups that list this enemy in stuckEnemies are skipped entirely.
                    if (vertRect.Intersects(wall.vertRect) && !wall.stuckEnemies.Contains(this))
                    {
                        // A pickup resting on the ground behaves like a solid wall.
                        if (wall.OnGround)
                        {
                            if (Center.Y > wall.rect.Center.Y)
                            {
                                position.Y = wallList[i].position.Y + wallList[i].rect.Height;
                            }
                            else
                            {
                                position.Y = wall.position.Y - rect.Height;
                                onGround = true;
                            }
                            velocity.Y = 0;
                            rectUpdate();
                        }
                        else if (!wall.held && wall.player != null)
                        {
                            // A thrown pickup, not held and with a player set, hurts the enemy by
                            // its vertical speed, so falling at 12 deals 12, through the overload
                            // that credits no player; it then stops and is placed half a pixel
                            // above or below the enemy, by which side its center was on.
                            Damage(Math.Abs(wall.velocity.Y));
                            wall.velocity.X = 0;
                            wall.velocity.Y = 0;

                            if (wall.vertRect.Center.Y < vertRect.Center.Y)
                            {
                                wall.position.Y = rect.Top - wall.rect.Height - 0.5f;
                            }
                            else
                            {
                                wall.position.Y = rect.Bottom + 0.5f;
                            }

                            // The pickup's rectangles follow its moved position before any later
                            // check.
                            wall.rectUpdate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal counterpart of WallCollideVert using horizRect; jump-through standard walls
        /// never block sideways.
        /// </summary>
        public void WallCollideHoriz(List <Wall> wallList)
        {

            for (int i = 0; i < wallList.Count; i++)
            {
                if (wallList[i] is WallStandard && !wallList[i].jumpThrough)
                {
                    if (velocity.X != 0 && horizRect.Intersects(wallList[i].rect))
                    {
                        // The side is chosen by comparing centers: an enemy right of the wall's
                        // center is placed against its right face, otherwise flush with its left
                        // face.
                        if (rect.Center.X > wallList[i].rect.Center.X)
                        {
                            position.X = wallList[i].position.X + wallList[i].rect.Width;
                        }
                        else
                        {
                            position.X = wallList[i].position.X - rect.Width; ;
                        }
                        velocity.X = 0;
                        rectUpdate();
                    }
                }
                else if (wallList[i] is WallPickup)
                {
                    WallPickup wall = (WallPickup)wallList[i];

                    if (velocity.X != 0 && !wall.stuckEnemies.Contains(this) && horizRect.Intersects(wall.horizRect))
                    {
                        if (wall.OnGround)
                        {
                            if (rect.Center.X > wall.rect.Center.X)
                            {
                                // Pushed one extra pixel clear on this side, unlike the standard
                                // wall case.
                                position.X = wall.position.X + wall.rect.Width + 1;
                            }
                            else
                            {
                                position.X = wall.position.X - rect.Width;
                            }
                            velocity.X = 0;
                            rectUpdate();
                        }
                        else if (!wall.held && wall.player != null)
                        {
                            // A thrown pickup deals its horizontal speed as damage and bounces.
                            // Example: pickup at 10, enemy at 4: 10 damage, pickup becomes -5,
                            // enemy slows to 2, and the pickup ends at -3 after taking on the
                            // enemy's speed.
                            Damage(Math.Abs(wall.velocity.X));
                            wall.velocity.X /= -2;
                            velocity.X /= 2;
                            wall.velocity.X += velocity.X;

                            rectUpdate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Speeds up toward the facing side by acceleration each call, capped at plus or minus
        /// maxSpeed. Example: acceleration 0.75, maxSpeed 5, facing right from 4.5 gives 5.25,
        /// clamped to 5. Vacuumed enemies keep their velocity.
        /// </summary>
        public void MovementGround()
        {
            if (!vaccuumed)
            {
                // The compound assignment writes velocity.X before the clamp, and the clamped
                // result then overwrites it, so the stored value ends within range.
                velocity.X = MathHelper.Clamp(rightFacing ? velocity.X += acceleration : velocity.X -= acceleration, -maxSpeed, maxSpeed);
            }
        }

        /// <summary>
        /// Returns the player whose Center is nearest this enemy's Center. playerList must hold at
        /// least one player since element 0 is read first; ties keep the earlier player, and
        /// respawning players are not excluded.
        /// </summary>
        public Player ClosestPlayer(List<Player> playerList)
        {
            float tempClosestDistance = Vector2.Distance(playerList[0].Center, Center);
            Player tempClosest = playerList[0];

            //for each element, except the [0]th, in players:
            for (int i = 1; i < playerList.Count; i++)
            {
                if (Vector2.Distance(playerList[i].Center, Center) < tempClosestDistance)
                {
                    tempClosestDistance = Vector2.Distance(playerList[i].Center, Center);
                    tempClosest = playerList[i];
                }
            }
            return tempClosest;
        }

        /// <summary>
        /// Holds only the latest result of the method below; each call resets it first.
        /// </summary>
        bool playerWithinFacingDistanceAndVisible;
        
        /// <summary>
        /// True when the enemy faces the player's side, the player's rect overlaps a band reaching
        /// 160 pixels above and below this rect, and the gap between the two position X values is
        /// at most range. No walls are checked.
        /// </summary>
        public bool PlayerWithinFacingDistanceAndVisible(float range, Player closestPlayer)
        {
            playerWithinFacingDistanceAndVisible = false;

            if (PlayerIsRight(closestPlayer) && rightFacing)
            { //PLAYER IS TO THE RIGHT OF ENEMY, ENEMY IS FACING RIGHT
                if (closestPlayer.rect.Bottom >= rect.Top - 160 && closestPlayer.rect.Top <= rect.Bottom + 160)
                {
                    if (closestPlayer.position.X - position.X <= range)
                    {
                        playerWithinFacingDistanceAndVisible = true;
                    }
                }
            }
            else if (!PlayerIsRight(closestPlayer) && !rightFacing)
            { //PLAYER IS TO THE LEFT OF ENEMY, ENEMY IS FACING LEFT
                if (closestPlayer.rect.Bottom >= rect.Top - 160 && closestPlayer.rect.Top <= rect.Bottom + 160)
                {
                    if (position.X - closestPlayer.position.X <= range)
                    {
                        playerWithinFacingDistanceAndVisible = true;
                    }
                }
            }

            return playerWithinFacingDistanceAndVisible;
        }

        /// <summary>
        /// True once any player with respawnTimer 0 has a Center distance strictly below range; an
        /// empty list returns false.
        /// </summary>
        public bool PlayerWithinRange(float range, List<Player> playerList)
        {
            float smallestDist = range;
            bool withinRange = false;
            for (int i = 0; i < playerList.Count; i++)
            {
                float dist = Vector2.Distance(playerList[i].Center, Center);
                if (dist < smallestDist && playerList[i].respawnTimer == 0)
                {
                    smallestDist = dist;
                    withinRange = true;
                }
            }
            return withinRange;
        }

        /// <summary>
        /// Same as PlayerWithinRange but measuring only the horizontal gap between Centers, so
        /// height differences are ignored.
        /// </summary>
        public bool PlayerWithinRangeHoriz(float range, List<Player> playerList)
        {
            float smallestDist = range;
            bool withinRange = false;
            for (int i = 0; i < playerList.Count; i++)
            {
                float dist = Math.Abs(playerList[i].Center.X - Center.X);
                if (dist < smallestDist && playerList[i].respawnTimer == 0)
                {
                    smallestDist = dist;
                    withinRange = true;
                }
            }
            return withinRange;
        }

        /// <summary>
        /// Single-player form; a respawning player never counts.
        /// </summary>
        public bool PlayerWithinRangeHoriz(float range, Player player)
        {
            return Math.Abs(player.Center.X - Center.X) < range && player.respawnTimer == 0;
        }

        /// <summary>
        /// Compares the player's rect center with this enemy's Center, so an equal X counts as
        /// right.
        /// </summary>
        public bool PlayerIsRight(Player player)
        {
            return player.rect.Center.X >= Center.X;
        }

        /// <summary>
        /// Writes base stats by runtime type; the first matching branch wins and unlisted types are
        /// untouched. Constructor calls it before scaling HP, so these HP values are before
        /// difficulty and player count.
        /// </summary>
        public void FilterEnemy() //Generates the stats for each enemy.
        {
            if (this is Armadillo)
            {
                Armadillo armadillo = (Armadillo)this;
                armadillo.OriginalHP = armadillo.maxHP = armadillo.HP = 25;
                armadillo.maxDeadTimerInSeconds = 5;
                armadillo.initMaxSpeed = armadillo.maxSpeed = 5;
                armadillo.acceleration = .75f;
                armadillo.points = 50;
            }
            else if (this is Banana)
            {
                Banana banana = (Banana)this;
                banana.maxHP = banana.HP = 20;
                banana.damage = 5;
                banana.initMaxSpeed = banana.maxSpeed = 3;
                banana.acceleration = .5f;
                banana.firingSpeed = 20;
                banana.reloadSpeed = 10;
                banana.points = 50;
            }
            else if (this is Pelican)
            {
                Pelican pelican = (Pelican)this;
                pelican.maxHP = pelican.HP = 15;
                // Overrides the spawn height with a fixed 128 pixels below the top of
                // Engine.ScreenRect, so ScreenRect must be set before a Pelican is built.
                pelican.position.Y = Engine.ScreenRect.Top + 128;
                pelican.maxRefireRate = 45;
                pelican.points = 35;
            }
            else if (this is Penguin)
            {
                Penguin penguin = (Penguin)this;
                penguin.maxHP = penguin.HP = 30;
                penguin.initMaxSpeed = penguin.maxSpeed = 3f;
                penguin.acceleration = .5f;
                penguin.damage = 2;
                penguin.points = 60;
            }
            else if (this is Shark)
            {
                Shark shark = (Shark)this;
                // Only HP is set; Constructor copies the scaled value into maxHP.
                shark.HP = 50;
                shark.acceleration = .3f;
                shark.initMaxSpeed = shark.maxSpeed = 8;
                shark.points = 80;
            }
            else if (this is SunFlower)
            {
                SunFlower flower = (SunFlower)this;
                flower.maxHP = flower.HP = 15;
                flower.points = 50;
            }
            else if (this is Thwomp)
            {
                Thwomp thwomp = (Thwomp)this;
                thwomp.maxDelayTimer = 120;
                thwomp.damage = 2;
                thwomp.points = 0;
            }
            else if (this is B29Bomber)
            {
                B29Bomber bomber = (B29Bomber)this;
                bomber.maxHP = bomber.HP = 80;
                bomber.damage = 20;
                bomber.maxRefireRate = 20;
                bomber.points = 100;
            }
            else if (this is Infantry)
            {
                Infantry infantry = (Infantry)this;
                infantry.maxHP = infantry.HP = 30;
                infantry.damage = 4;
                infantry.points = 50;
            }
            else if (this is P38Lightning)
            {
                P38Lightning p38 = (P38Lightning)this;
                p38.maxHP = p38.HP = 20;
                p38.maxRefireRate = 30;
                p38.damage = 3;
                p38.points = 50;
            }
            else if (this is P47Thunderbird)
            {
                P47Thunderbird p47 = (P47Thunderbird)this;
                p47.maxHP = p47.HP = 20;
                p47.maxRefireRate = 40;
                p47.damage = 5;
                p47.points = 50;
            }
            else if (this is RTypeHeavy)
            {
                RTypeHeavy rTypeHeavy = (RTypeHeavy)this;
                rTypeHeavy.points = 75;
            }
            else if (this is RTypeLight)
            {
                RTypeLight rTypeLight = (RTypeLight)this;
                rTypeLight.points = 25;
            }
            else if (this is RTypeMed)
            {
                RTypeMed rTypeMed = (RTypeMed)this;
                rTypeMed.points = 50;
            }
            else if (this is Tank)
            {
                Tank tank = (Tank)this;
                tank.maxHP = tank.HP = 250;
                tank.points = 300;
            }
            else if (this is Turret)
            {
                Turret turret = (Turret)this;
                turret.maxHP = turret.HP = 25;
                turret.damage = 7;
                turret.maxRefireRate = 30;
                turret.bulletSpeed = 17;
                turret.range = 685;
                turret.turnSpeed = .02f;
                turret.points = 60;
            }
            else if (this is Zero)
            {
                Zero zero = (Zero)this;
                zero.maxHP = zero.HP = 10;
                zero.acceleration = 5f;
                zero.initMaxSpeed = zero.maxSpeed = 5;
                zero.points = 50;
            }
            else if (this is Elf)
            {
                Elf elf = (Elf)this;
                elf.maxHP = elf.HP = 25;
                elf.damage = 7;
                elf.points = 60;
            }
            else if (this is Goblin)
            {
                Goblin gob = (Goblin)this;
                gob.maxHP = gob.HP = 20;
                // Example: (int)(20 * 0.75) gives 15 damage, taken from the unscaled maxHP.
                gob.damage = (int)(gob.maxHP * .75f);
                gob.points = 35;
            }
            else if (this is Knight)
            {
                Knight knight = (Knight)this;
                knight.maxHP = knight.HP = 100;
                // Example: (int)(100 * 0.2) gives 20 damage.
                knight.damage = (int)(knight.maxHP * .2f);
                knight.points = 150;
            }
            else if (this is OozeLarge)
            {
                OozeLarge oozeL = (OozeLarge)this;
                oozeL.maxHP = oozeL.HP = 25;
                oozeL.damage = 15;
                oozeL.points = 50;
            }
            else if (this is OozeRanged)
            {
                OozeRanged oozeR = (OozeRanged)this;
                oozeR.maxHP = oozeR.HP = 25;
                oozeR.damage = 4;
                oozeR.points = 50;
            }
            else if (this is Orc)
            {
                Orc orc = (Orc)this;
                orc.maxHP = orc.HP = 100;
                orc.damage = (int)(orc.maxHP * .2f);
                orc.points = 150;
            }
            else if (this is SiegeTower)
            {
                SiegeTower tower = (SiegeTower)this;
                tower.maxHP = tower.HP = 175;
                tower.damage = 9;
                tower.points = 125;
            }
            else if (this is VirusA)
            {
                VirusA vA = (VirusA)this;
                vA.maxHP = vA.HP = 10;
                vA.damage = 20;
                vA.points = 35;
            }
            else if (this is VirusE1)
            {
                VirusE1 vE1 = (VirusE1)this;
                vE1.maxHP = vE1.HP = 20;
                vE1.damage = 3;
                vE1.initMaxSpeed = vE1.maxSpeed = 2;
                vE1.acceleration = 1;
                vE1.points = 50;
            }
            else if (this is VirusE2)
            {
                VirusE2 vE2 = (VirusE2)this;
                vE2.points = 100;
            }
            else if (this is VirusF)
            {
                VirusF vF = (VirusF)this;
                vF.maxHP = vF.HP = 55;
                vF.damage = 2;
                vF.points = 100;
            }
            else if (this is VirusFlying)
            {
                VirusFlying vFly = (VirusFlying)this;
                vFly.maxHP = vFly.HP = 30;
                vFly.acceleration = .5f;
                vFly.initMaxSpeed = vFly.maxSpeed = 5;
                vFly.damage = 3;
                vFly.points = 75;
            }
            else if (this is VirusStrider)
            {
                VirusStrider vStrider = (VirusStrider)this;
                vStrider.damage = 2;
                vStrider.points = 300;
            }
            else if (this is VirusTank)
            {
                VirusTank vTank = (VirusTank)this;
                vTank.maxHP = vTank.HP = 105;
                vTank.damage = 3;
                vTank.points = 250;
            }
            else if (this is VirusWasp)
            {
                VirusWasp vWasp = (VirusWasp)this;
                vWasp.maxHP = vWasp.HP = 15;
                vWasp.acceleration = .6f;
                vWasp.initMaxSpeed = vWasp.maxSpeed = 6;
                vWasp.damage = 1.5f;
                vWasp.points = 100;
            }
        }

        /// <summary>
        /// One generator shared by every enemy instance.
        /// </summary>
        public static Random random = new Random();

        /// <summary>
        /// Places two probes ahead of the enemy at its stopping distance and records which walls
        /// they hit, plus whether the rect overlaps a jump-through or slope wall; all three flags
        /// start false each call.
        /// </summary>
        public void UpdateCollisionPoints(List<Wall> wallList)
        {

            collisionAtPoint[0] = false; //Point next to legs.
            collisionAtPoint[1] = false; //Head-level point
            collisionAtPoint[2] = false; //Under feet point

            collidePoints[0].Y = collidePoints[1].Y = rect.Bottom + 1;
            collidePoints[1].Y -= 65;
            // Probe X is the leading edge plus one step of velocity plus the braking distance
            // v²/(2a) plus one pixel. Example: facing right, rect.Right 300, velocity 4,
            // acceleration 0.5: 300 + 4 + 16 + 1 = 321.
            collidePoints[0].X = collidePoints[1].X = rightFacing ? (int)(rect.Right + velocity.X + Math.Abs(velocity.X * velocity.X / acceleration / 2) + 1) : (int)(rect.Left + velocity.X - Math.Abs(velocity.X * velocity.X / acceleration / 2) - 1);

            for (int i = 0; i < wallList.Count; i++) //simple intersect collision
            {
                if (wallList[i] is WallStandard || wallList[i] is WallPickup)
                {
                    if (wallList[i].rect.Contains(collidePoints[0])) collisionAtPoint[0] = true;
                    if (wallList[i].rect.Contains(collidePoints[1])) collisionAtPoint[1] = true;
                    // Index 2 is set only by a jump-through wall that is not shoot-through, or by
                    // any slope, overlapping the rect.
                    if (wallList[i].jumpThrough && !wallList[i].shootThrough && wallList[i].rect.Intersects(rect)) collisionAtPoint[2] = true;
                }
                else if (wallList[i] is WallSlant)
                {
                    if (wallList[i].rect.Contains(collidePoints[0])) collisionAtPoint[0] = true;
                    if (wallList[i].rect.Intersects(rect)) collisionAtPoint[2] = true;
                }
            }
        }

        /// <summary>
        /// Brakes by acceleration per call and zeroes the remainder once it is smaller than one
        /// step. Example: 1.2 with acceleration 0.5 goes 0.7, 0.2, then 0.
        /// </summary>
        public void SlowToStop()
        {
            if (!vaccuumed)
            {
                if (velocity.X >= acceleration)
                {
                    velocity.X -= acceleration;
                }
                else if (velocity.X <= -acceleration)
                {
                    velocity.X += acceleration;
                }
                else if (velocity.X < 0 || velocity.X > 0)
                {
                    velocity.X = 0;
                }
            }
        }

        /// <summary>
        /// Damage from ordnance: the kill bonus of half points is given once because alive is
        /// checked, and the killing hit also earns damage points. HP may go below zero.
        /// </summary>
        public virtual void Damage(Ordnance ord)
        {
            hit = true;
            HP -= ord.damage;
            if (HP <= 0 && alive == true) //dead
            {
                alive = false;
                if (ord.player != null) //Damage from an Ordnance class makes sure that the player who managed to kill the enemy is awarded in the level complete stats screen.  Points, Enemies killed!
                {
                    ord.player.statTracker.points += points / 2;
                    ord.player.statTracker.enemiesKilled++;
                }
            }
            if (ord.player != null) //The player is awarded points for the damage done.
            {
                // Points scale with the share of maxHP removed times (1 + difficulty / 2).
                // Example: 10 damage, maxHP 50, points 50, difficulty 2: 10 + 2 * 10 / 50 * 50 / 2
                // = 20. Damage beyond the remaining HP still counts in full.
                ord.player.statTracker.points += (int)((ord.damage / maxHP) * points + Engine.difficulty * ord.damage / maxHP * points / 2);
                ord.player.statTracker.damageDealt += ord.damage;
            }

            //Since an enemy has been damaged by the player, force the enemy to face that player.
            playerSighted = true;
        }

        /// <summary>
        /// Same accounting as the ordnance overload for damage dealt directly by a player; a null
        /// player still lowers HP and marks the enemy sighted.
        /// </summary>
        public virtual void Damage(float damage, Player player)
        {
            hit = true;
            HP -= damage;
            if (HP <= 0 && alive == true) //dead
            {
                alive = false;
                //Player has damaged the enemy and killed the enemy!
                if (player != null)
                {
                    player.statTracker.points += points / 2;
                    player.statTracker.enemiesKilled++;
                }
            }
            if (player != null) //The player IS the source of the damage.  Give points for the damage done.
            {
                player.statTracker.points += (int)((damage / maxHP) * points + Engine.difficulty * damage / maxHP * points / 2);
                player.statTracker.damageDealt += damage;
            }

            //Since an enemy has been damaged by the player, force the enemy to face that player.
            playerSighted = true;
        }

        /// <summary>
        /// Damage with no credited player: no points, no stats and playerSighted untouched; alive
        /// is set false whenever HP is at or below zero.
        /// </summary>
        public virtual void Damage(float damage)
        {
            hit = true;
            HP -= damage;
            if (HP <= 0) { alive = false; }
        }

        /// <summary>
        /// Each freeze hit cuts the speed factor by 0.2; rounding to one decimal keeps repeated
        /// subtractions from drifting, so five hits reach exactly 0. Example: 1 becomes 0.8, making
        /// maxSpeed 80 percent of initMaxSpeed; current velocity is only brought under the new cap
        /// by the next MovementGround clamp.
        /// </summary>
        public void HitByFreeze()
        {
            freezeCoeff -= .2f;
            freezeCoeff = (float)(Math.Round(freezeCoeff * 10)/10);
            freezeCoeff = MathHelper.Clamp(freezeCoeff, 0, 1);
            maxSpeed = initMaxSpeed * freezeCoeff;
        }

        /// <summary>
        /// Wraps this enemy in a WallPickup and adds it to the wall list, where the collision
        /// methods treat it as a wall.
        /// </summary>
        public void Freeze(List<Wall> wallList, SpriteBatch spriteBatch)
        {
            WallPickup freezeEnemy = new WallPickup(this);
            wallList.Add(freezeEnemy);
        }

        /// <summary>
        /// Turns from currentAngle, in degrees, toward the direction from position to faceThis by
        /// at most turnSpeed radians, returning degrees within -180 to 180. Example: current 0,
        /// target straight below, turnSpeed 0.02 gives about 1.15 degrees.
        /// </summary>
        public static float TurnToFace(Vector2 position, Vector2 faceThis,
        float currentAngle, float turnSpeed)
        {
            currentAngle = MathHelper.ToRadians(currentAngle);

            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            float desiredAngle = (float)Math.Atan2(y, x);

            // Wrapping the difference makes the turn go the shorter way round.
            float difference = WrapAngle(desiredAngle - currentAngle);

            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return MathHelper.ToDegrees(WrapAngle(currentAngle + difference));
        }

        /// <summary>
        /// Brings an angle into -π to π by adding or removing whole turns; values already in range
        /// pass through.
        /// </summary>
        public static float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }

        /// <summary>
        /// Clears per-frame flags so collision and damage code later in the frame can set them
        /// anew, and marks the enemy dead if HP has reached zero or below by any path.
        /// </summary>
        public virtual void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime) //Called by a game every frame to update the enemy.
        {
            onGround = false;
            hit = false;
            fired = false;
            if (HP <= 0)
            {
                alive = false;
            }
        }

        /// <summary>
        /// Flips horizontally when facing left; the origin is the top-left, so spriteScale grows
        /// the image right and down from position + spriteOffset.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch) //Called by the game to draw the enemy.
        {
            spriteBatch.Draw(sprite, position + spriteOffset, currentAnim.CurrentRect, color, 0, Vector2.Zero, spriteScale, (rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally), 0);
        }
    }
}
