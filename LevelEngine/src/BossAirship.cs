/*
 * A flying boss that bobs up and down between its spawn height and 64 pixels below it. It cycles
 * through an idle pause, a volley from five aimed cannons and a carpet-bombing pass across the
 * screen. Update first clears per-frame flags and places the weak points, cannons and bomb door
 * for the current facing. It then applies the bob and runs one step of the AI state machine before
 * calling the base update. A two-entry history stops either attack from being chosen three times
 * running, and Draw shows whatever positions and angles the last Update left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class BossAirship : Boss
    {
        /// <summary>
        /// Uniform draw scale; the sprite, weak-point and cannon offsets below are multiplied by it
        /// so hit areas line up with the scaled art.
        /// </summary>
        const float scale = 1.3f;

        bool rising;
        /// <summary>
        /// X holds the lowest point (spawn Y + 64, since screen Y grows downward) and Y the highest
        /// (spawn Y); the bob reverses at each.
        /// </summary>
        Vector2 heightLimit;

        enum AI
        {
            Idle,
            Cannons,
            CarpetBombing,
        }
        /// <summary>
        /// Starts as Idle, so the first attack comes after Idle's 90-tick wait.
        /// </summary>
        AI AIState;
        /// <summary>
        /// Counts Update calls in the current phase; each change of state resets it to 0, so every
        /// threshold is measured from that phase's start.
        /// </summary>
        int timer;

        Texture2D cannonballSprite;
        /// <summary>
        /// The last two attacks chosen, oldest first; seeded with two Idles so the first choice is
        /// a coin flip, and kept at exactly two entries.
        /// </summary>
        List<AI> prevStates = new List<AI>();
        /// <summary>
        /// fireCannon is the highest cannon index in the current volley round (0 to 4);
        /// cannonsDeployed is the highest index seen fully unfolded, and only cannons up to it turn
        /// to aim.
        /// </summary>
        int fireCannon, cannonsDeployed;
        /// <summary>
        /// Index of the cannon that fires next in the current round; reset to 0 when the round
        /// ends.
        /// </summary>
        public int cannonsFired;
        public Vector2[] cannonPos = new Vector2[5];
        /// <summary>
        /// Player each cannon aims at, chosen when a volley starts and replaced whenever it is null
        /// or no longer alive.
        /// </summary>
        Player[] cannonTargets = new Player[5];
        /// <summary>
        /// Degrees, where 90 points straight down; Draw subtracts 90 degrees so the cannon sprite
        /// is unrotated at that angle.
        /// </summary>
        public float[] cannonAngle = new float[5];
        /// <summary>
        /// True only in the Update that spawned a cannonball, because Update clears it first;
        /// firedBomb works the same way.
        /// </summary>
        public bool firedCannon;

        /// <summary>
        /// Carpet-bombing phases: neither set is the leftward exit, offScreen alone the rightward
        /// sweep, bombsDropped alone the return to hover.
        /// </summary>
        bool bombsDropped, offScreen;
        

        FrameAnimation animBody = new FrameAnimation(1, 659, 463, 0, 0);
        FrameAnimation[] animCannon = new FrameAnimation[5];
        FrameAnimation animBombDoor = new FrameAnimation(1, 150, 31, 192, 512);

        /// <summary>
        /// Only the Y of bombDoorPos keeps the value set here; Update rewrites its X every frame to
        /// match the facing.
        /// </summary>
        Vector2 bodyOrigin = new Vector2(307, 462), cannonOrigin = new Vector2(23.5f, 17.5f),
            bombDoorOrigin = new Vector2(0, 0), bombDoorPos = new Vector2(-30f, -30f) * scale;

        /// <summary>
        /// Flipped each time carpet bombing starts, so from this value the first run drops
        /// cannonballs, the next drops orcs, and so on alternately.
        /// </summary>
        bool dropOrc = true;
        Texture2D orcSpriteSheet;
        /// <summary>
        /// Not assigned in this class; the orc drop adds to it, so it has to refer to a list before
        /// an orc run.
        /// </summary>
        public List<Enemy> enemyList;
        public bool firedBomb;

        public BossAirship(Texture2D spriteSheet, Texture2D cannonballSprite, Texture2D orcSpriteSheet, Vector2 position, float HP)
        {
            this.spriteSheet = spriteSheet;
            this.maxHP = this.HP = HP;
            this.position = position;
            this.cannonballSprite = cannonballSprite;
            this.orcSpriteSheet = orcSpriteSheet;

            heightLimit = new Vector2(position.Y + 64, position.Y);

            // There are no ordinary hit boxes, only the three weak-point rectangles; their sizes
            // are fixed here and Update moves them every frame.
            hitBoxes = new Rectangle[0];
            weakPoints = new Rectangle[3];
            weakPoints[0] = new Rectangle(0, 0, 631, 131);
            weakPoints[1] = new Rectangle(0, 0, 850, 120);
            weakPoints[2] = new Rectangle(0, 0, 666, 274);

            deathExplosionDist = 288 * scale;
            deathOrigin = new Vector2(0f, -235f) * scale;

            // A rate of 0 keeps the body on one still frame; the bomb door is set the same way
            // below.
            animBody.FramesPerSecond = 0;

            for(int c = 0; c < 5; c++)
            {
                animCannon[c] = new FrameAnimation(4, 47, 77, 0, 512);
                animCannon[c].FramesPerSecond = 7;
                cannonAngle[c] = 90f;
                // Cannons sit 74 units apart; for c = 4 the slot is (-104 + 296) * 1.3 = 249.6
                // right of the origin and 95 * 1.3 above it.
                cannonPos[c] = new Vector2(-104 + c * 74, -95f) * scale;
            }

            animBombDoor.FramesPerSecond = 0;

            for (int c = 0; c < 2; c++)
                prevStates.Add(AI.Idle);

            rightFacing = false;

            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            hit = false;
            firedCannon = false;
            firedBomb = false;

            // Facing right shifts the cannons 42 units left (-146 instead of -104) and moves the
            // bomb door, while the middle weak point keeps the same offset either way.
            if (rightFacing)
            {
                weakPoints[0].X = (int)(position.X - 255 * scale);
                weakPoints[0].Y = (int)(position.Y - 100 * scale);
                weakPoints[1].X = (int)(position.X - 307 * scale);
                weakPoints[1].Y = (int)(position.Y - 185 * scale);
                weakPoints[2].X = (int)(position.X - 268 * scale);
                weakPoints[2].Y = (int)(position.Y - 441 * scale);

                for (int c = 0; c < 5; c++)
                    cannonPos[c].X = (-146 + c * 74) * scale;

                bombDoorPos.X = -75 * scale;
            }
            else
            {
                weakPoints[0].X = (int)(position.X - 163 * scale);
                weakPoints[0].Y = (int)(position.Y - 100 * scale);
                weakPoints[1].X = (int)(position.X - 307 * scale);
                weakPoints[1].Y = (int)(position.Y - 185 * scale);
                weakPoints[2].X = (int)(position.X - 185 * scale);
                weakPoints[2].Y = (int)(position.Y - 441 * scale);

                for (int c = 0; c < 5; c++)
                    cannonPos[c].X = (-104 + c * 74) * scale;

                bombDoorPos.X = -30 * scale;
            }

            // Velocity eases by 0.075 per tick toward ±2, so the ship overshoots each limit
            // slightly before turning back; with rising false at the start, it sinks first.
            if (rising)
            {
                if (velocity.Y > -2f)
                    velocity.Y -= 0.075f;
                if (position.Y <= heightLimit.Y)
                    rising = false;
            }
            else
            {
                if (velocity.Y < 2f)
                    velocity.Y += 0.075f;
                if (position.Y >= heightLimit.X)
                    rising = true;
            }

            position += velocity;

            switch (AIState)
            {
                case AI.Idle:
                    timer++;

                    // While idle, cannons play their unfold animation backwards; a cannon that is
                    // back at frame 0 resets the deployed count.
                    for (int c = 0; c < 5; c++)
                        if (animCannon[c].CurrentFrame != 0)
                        {
                            animCannon[c].playForward = false;
                            animCannon[c].Update(gameTime);
                        }
                        else
                            cannonsDeployed = 0;

                    // After 90 idle ticks, two of the same attack in a row force the other one;
                    // otherwise a coin flip decides.
                    if(timer >= 90)
                    {
                        if (prevStates[0] == AI.Cannons && prevStates[1] == AI.Cannons)
                        {
                            dropOrc = !dropOrc;
                            AIState = AI.CarpetBombing;
                        }
                        else if(prevStates[0] == AI.CarpetBombing && prevStates[1] == AI.CarpetBombing)
                        {
                            AIState = AI.Cannons;
                            fireCannon = 0;
                            // A volley starts with cannon 0 only; each cannon is pointed straight
                            // down, given a random target and set to unfold.
                            for (int c = 0; c < 5; c++)
                            {
                                cannonTargets[c] = chooseRandomPlayer(playerList);
                                cannonAngle[c] = 90f;
                                animCannon[c].playForward = true;
                            } 
                        }
                        else if(random.Next(2) == 0)
                        {
                            AIState = AI.Cannons;
                            fireCannon = 0;
                            for (int c = 0; c < 5; c++)
                            {
                                cannonTargets[c] = chooseRandomPlayer(playerList);
                                cannonAngle[c] = 90f;
                                animCannon[c].playForward = true;
                            }
                        }
                        else
                        {
                            dropOrc = !dropOrc;
                            AIState = AI.CarpetBombing;
                        }

                        timer = 0;

                        if (prevStates.Count == 2)
                            prevStates.RemoveAt(0);
                        prevStates.Add(AIState);

                    }
                    break;
                case AI.Cannons:

                    timer++;

                    for (int c = 0; c < 5; c++)
                        if (cannonTargets[c] == null || !cannonTargets[c].alive)
                            cannonTargets[c] = chooseRandomPlayer(playerList);

                    // Deployed cannons turn at most 0.0175 radians (about one degree) per tick
                    // toward their target's center.
                    for (int c = 0; c <= cannonsDeployed; c++)
                        cannonAngle[c] = TurnToFace(position + cannonPos[c], cannonTargets[c].Center, cannonAngle[c], 0.0175f);

                    // Cannons in this round unfold step by step; one on its last frame becomes the
                    // highest deployed index.
                    for (int c = 0; c <= fireCannon; c++)
                        if (animCannon[c].CurrentFrame != animCannon[c].frames.Length - 1)
                            animCannon[c].Update(gameTime);
                        else
                            cannonsDeployed = c;

                    // Each round waits 90 ticks, then fires every 10 ticks from cannons 0 to
                    // fireCannon. With fireCannon 2, shots come at 91, 101 and 111, and at 122 (>
                    // 121) the next round begins, so rounds 0 to 4 fire 15 shots before Idle.
                    if(timer > 90)
                    {

                        if ((timer - 1) % 10 == 0)
                        {
                            bullet bull = new bullet(cannonballSprite, position.X + cannonPos[cannonsFired].X,
                                position.Y + cannonPos[cannonsFired].Y, cannonAngle[cannonsFired], 13f, 15f, 0, 0f, 48);
                            bull.explodeImpact = true;
                            // Moves the spawn point ahead of the cannon pivot by three velocity
                            // steps times the scale.
                            bull.center += bull.velocity * 3 * scale;
                            bull.centerOffset.X = bull.centerOffset.Y = 30f;
                            ordnanceList.Add(bull);
                            cannonsFired++;
                            firedCannon = true;
                        }

                        if(timer > 91 + fireCannon * 10)
                        {
                            if (fireCannon < 4)
                                fireCannon++;
                            else
                            {
                                AIState = AI.Idle;
                                fireCannon = 0;
                            }

                            cannonsFired = timer = 0;
                        }

                    }

                    break;

                case AI.CarpetBombing:
                    // Speeds up leftward by 0.15 per tick to at most 9 until X is more than 640
                    // left of the screen edge, then turns to face right.
                    if(!offScreen && !bombsDropped)
                    {
                        velocity.X = MathHelper.Max(velocity.X - 0.15f, -9f);
                        if (position.X + 640 < Engine.ScreenRect.Left)
                        {
                            velocity.X = 0f;
                            offScreen = true;
                            rightFacing = true;
                        }
                    }
                    else if(offScreen && !bombsDropped)
                    {
                        // Crosses at a fixed 13 per tick, counting ticks for the drop rhythm,
                        // until the ship is more than 768 past the right edge.
                        timer++;
                        velocity.X = 13f;
                        if (position.X - 768 > Engine.ScreenRect.Right)
                        {
                            offScreen = false;
                            bombsDropped = true;
                            rightFacing = false;
                            velocity.X = 0f;
                        }

                        if (!dropOrc)
                        {
                            // A cannonball every 23 ticks, but none once the ship is 500 or more
                            // past the right edge.
                            if (timer % 23 == 0 && position.X - 500 < Engine.ScreenRect.Right)
                            {
                                bullet bull = new bullet(cannonballSprite, position.X, position.Y, 10f, 6f, 15f, 0, 0.5f, 48);
                                bull.explodeImpact = true;
                                bull.centerOffset.X = bull.centerOffset.Y = 30f;
                                ordnanceList.Add(bull);
                                firedBomb = true;
                            }
                        }
                        else
                        {
                            // Otherwise an orc every 55 ticks, thrown forward and down with three
                            // quarters of its starting HP.
                            if (timer % 55 == 0)
                            {
                                Orc orc = new Orc(orcSpriteSheet, position.X - 32, position.Y - 32);
                                orc.velocity.X = 6f;
                                orc.velocity.Y = 1f;
                                orc.HP *= 0.75f;
                                enemyList.Add(orc);
                            }
                        }
                    }
                    else if(!offScreen && bombsDropped)
                    {
                        // Flies in at 9 per tick until within 220 of screen center, then adds 0.15
                        // per tick; from -9 that nears zero after about 60 ticks, and the ±0.1
                        // window absorbs float rounding.
                        if (position.X < Engine.ScreenRect.Center.X + 220)
                        {
                            velocity.X += 0.15f;

                            if (velocity.X > -0.1f && velocity.X < 0.1f)
                            {
                                velocity.X = 0;
                                offScreen = false;
                                bombsDropped = false;
                                AIState = AI.Idle;
                                timer = 0;
                            }
                        }
                        else
                            velocity.X = -9f;
                    }
                    break;
            }

            base.Update(wallList, ordnanceList, playerList, gameTime);
        }

        /// <summary>
        /// Turns currentAngle (degrees) toward faceThis by at most turnSpeed radians and returns
        /// degrees in -180 to 180. At 170° with the target at -170°, the raw -340° wraps to +20°
        /// and is clamped, so the cannon turns the short way across 180.
        /// </summary>
        private static float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            currentAngle = MathHelper.ToRadians(currentAngle);

            // Consider the line extending from the object to the point of interest.
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // Take the tangent of the angle between the object and target.
            // Bring the result into the range -Pi to Pi.
            float angle = (float)Math.Atan2(y, x);

            // Determine the amount we need to change our angle by.
            // Clamp this value so it ranges -turnSpeed to turnSpeed.
            float deltaAngle = MathHelper.Clamp(WrapAngle(angle - currentAngle), -turnSpeed, turnSpeed);

            // Change the angle of the object to point towards the target.
            return MathHelper.ToDegrees(WrapAngle(currentAngle + deltaAngle));
        }

        /// <summary>
        /// Adds or removes whole turns until the angle is in -π to π, so a difference always takes
        /// the shorter way round.
        /// </summary>
        private static float WrapAngle(float radians)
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

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The body art faces right and is mirrored when the boss faces left.
            spriteBatch.Draw(spriteSheet, position, animBody.CurrentRect, Color.White, 0, bodyOrigin, scale,
                rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0f);

            // The bomb door is hidden during the off-screen phase of carpet bombing; the cannons
            // are drawn at all times.
            if(!offScreen)
                spriteBatch.Draw(spriteSheet, position + bombDoorPos, animBombDoor.CurrentRect, Color.White, 0, bombDoorOrigin, scale, SpriteEffects.None, 0f);

            for (int c = 0; c < 5; c++)
                spriteBatch.Draw(spriteSheet, position + cannonPos[c], animCannon[c].CurrentRect, Color.White,
                    MathHelper.ToRadians(cannonAngle[c]) - (float)(Math.PI / 2), cannonOrigin, scale, SpriteEffects.None, 0f);
        }
    }
}
