/*
 * Runs a large fixed boss that slides in from the right to a rest X, then loops a 300-frame attack
 * cycle at a randomly chosen player. The attacks are three-bullet side-cannon spreads, two mortar
 * shells, and an eye laser that charges and then fires. The offsets are given in sprite units and
 * scaled once in the constructor. Hitboxes and the weak point are placed from position at the
 * start of every Update. The fired flags are cleared each update and set only on frames where that
 * weapon fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class BossRType : Boss
    {
        // sprite sheet units; the boss is anchored at its top right corner and faces left
        const float bodyWidth = 1600, bodyHeight = 1272;

        public enum AI
        {
            Enter,
            Main,
        }
        public AI AIstate;
        public int timer;

        public bool firedSideCannon, firedMortar, firedLaser;
        public Vector2 sideCannonOffset = new Vector2(-1500, 820), topCannonOffset = new Vector2(-720, 40), eyeOffset = new Vector2(-1150, 330);
        public float laserChargeScale;

        Texture2D sideBulletTexture, mortarTexture, laserTexture, laserChargeTexture;
        float scale, restX, laserAngle;

        public BossRType(Texture2D spriteSheet, Vector2 position, int hp, Texture2D sideBulletTexture, Texture2D mortarTexture,
            Texture2D laserTexture, Texture2D laserChargeTexture, float scale)
        {
            this.spriteSheet = spriteSheet;
            this.sideBulletTexture = sideBulletTexture;
            this.mortarTexture = mortarTexture;
            this.laserTexture = laserTexture;
            this.laserChargeTexture = laserChargeTexture;
            this.scale = scale;
            this.maxHP = this.HP = hp;
            this.position = position;

            restX = position.X;
            // Starts one body width right of rest; Enter moves it 4 px per frame, so scale 0.5
            // means 800 px over 200 frames.
            this.position.X += bodyWidth * scale;

            // These offsets are relative to the top-right anchor and are scaled only here, so they
            // must not be scaled again.
            sideCannonOffset *= scale;
            topCannonOffset *= scale;
            eyeOffset *= scale;

            hitBoxes = new Rectangle[2];
            hitBoxes[0] = new Rectangle(0, 0, (int)(1150 * scale), (int)(600 * scale));
            hitBoxes[1] = new Rectangle(0, 0, (int)(1500 * scale), (int)((bodyHeight - 720) * scale));
            weakPoints = new Rectangle[1];
            weakPoints[0] = new Rectangle(0, 0, (int)(160 * scale), (int)(160 * scale));

            deathOrigin = new Vector2(-bodyWidth / 2, bodyHeight / 2) * scale;
            deathExplosionDist = 700 * scale;

            rightFacing = false;

            Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            hit = false;
            firedSideCannon = false;
            firedMortar = false;
            firedLaser = false;

            // Boxes sit left of the anchor, because the body extends left from it.
            hitBoxes[0].X = (int)(position.X - 1350 * scale);
            hitBoxes[0].Y = (int)(position.Y + 120 * scale);
            hitBoxes[1].X = (int)(position.X - bodyWidth * scale);
            hitBoxes[1].Y = (int)(position.Y + 720 * scale);
            weakPoints[0].X = (int)(position.X + eyeOffset.X - 80 * scale);
            weakPoints[0].Y = (int)(position.Y + eyeOffset.Y - 80 * scale);

            switch (AIstate)
            {
                case AI.Enter:
                    position.X -= 4;
                    if (position.X <= restX)
                    {
                        position.X = restX;
                        AIstate = AI.Main;
                        timer = 0;
                    }
                    break;

                case AI.Main:
                    timer++;

                    // Target picks happen at frames 1 and 120, so the laser aims at the second
                    // pick.
                    if (timer == 1 || timer == 120)
                        target = chooseRandomPlayer(playerList);

                    // side cannon volleys
                    if (timer <= 100 && timer % 25 == 0)
                    {
                        // Volleys fire at frames 25, 50, 75 and 100: four spreads of three bullets
                        // at the aim angle and ±10 degrees.
                        Vector2 muzzle = position + sideCannonOffset;
                        float angle = MathHelper.ToDegrees((float)Math.Atan2(target.Center.Y - muzzle.Y, target.Center.X - muzzle.X));
                        for (int i = -1; i <= 1; i++)
                        {
                            bullet b = new bullet(sideBulletTexture, muzzle.X, muzzle.Y, angle + i * 10, 14f, 5f, 0, 0f, 16);
                            ordnanceList.Add(b);
                        }
                        firedSideCannon = true;
                    }

                    // mortar shells lobbed at 45 degrees so they come down on the target
                    if (timer == 60 || timer == 240)
                    {
                        Vector2 muzzle = position + topCannonOffset;
                        // dx is the horizontal gap, at least 64; dy is positive when the target is
                        // below. For a 45° launch with gravity 0.4, v² = 0.4·dx²/(dx+dy); dx 800
                        // and dy 200 give v = 16. The Max(...,1) keeps the divisor positive when
                        // the target is far above.
                        float dx = Math.Max(muzzle.X - target.Center.X, 64), dy = target.Center.Y - muzzle.Y;
                        // -135 degrees points up and left, since screen Y grows downward.
                        bullet b = new bullet(mortarTexture, muzzle.X, muzzle.Y, -135f, (float)Math.Sqrt(0.4f * dx * dx / Math.Max(dx + dy, 1)), 15f, 0, 0.4f, 32);
                        b.explodeImpact = true;
                        ordnanceList.Add(b);
                        firedMortar = true;
                    }

                    // eye laser: charge 120-180, fire 180-240
                    if (timer == 120)
                    {
                        // The angle is fixed at frame 120 and not updated, so the beam fires along
                        // this line throughout.
                        laserAngle = MathHelper.ToDegrees((float)Math.Atan2(target.Center.Y - position.Y - eyeOffset.Y, target.Center.X - position.X - eyeOffset.X));
                        laserChargeScale = 0;
                    }
                    if (timer > 120 && timer < 180)
                    {
                        // Frames 121 to 179 add 59 steps, so the glow reaches 1.18; the firing
                        // window shrinks it by 0.02 per frame, clamped at 0.
                        laserChargeScale += 0.02f;
                    }
                    else if (timer >= 180 && timer < 240)
                    {
                        // Adds a new Laser every frame from 180 to 239.
                        ordnanceList.Add(new Laser(laserTexture, laserChargeTexture, position.X + eyeOffset.X, position.Y + eyeOffset.Y, laserAngle, 0.75f));
                        firedLaser = true;
                        laserChargeScale = Math.Max(laserChargeScale - 0.02f, 0);
                    }

                    // After the reset, the next update makes timer 1, so a new target is picked.
                    if (timer >= 300)
                        timer = 0;
                    break;
            }

            base.Update(wallList, ordnanceList, playerList, gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The origin at the texture's top-right corner makes position that corner, matching
            // the leftward offsets.
            spriteBatch.Draw(spriteSheet, position, null, Color.White, 0, new Vector2(spriteSheet.Width, 0), scale, SpriteEffects.None, 0f);

            if (laserChargeScale > 0)
                spriteBatch.Draw(laserChargeTexture, position + eyeOffset, null, Color.Chartreuse, 0, Vector2.One * 32, laserChargeScale, SpriteEffects.None, 0f);
        }
    }
}
