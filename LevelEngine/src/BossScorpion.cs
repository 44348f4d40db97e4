/*
 * Runs a scorpion boss mounted on a wheel, driving a four-state loop of Idle, Firing, Dash and
 * Recoil from Update and drawing its layered sprites from Draw. Each Update pulses the glow tint
 * and places the hit boxes and weak points from the tail's current strip and frame. It then runs
 * the current state, turns the wheels from velocity, moves by velocity, and only after that calls
 * the base Update and steps the claw and tail animations. Update writes everything Draw reads: the
 * active claw and tail strips, wheel angles, laser position and charge scale. The constructor
 * scales the origins and sizes the hit box arrays that Update fills.
 */
namespace LevelEngine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using System;
    using System.Collections.Generic;
    /* The Boss for Scorpion Wheel Competition */

    public class BossScorpion : Boss
    {
        /* Sprite Sheet and Animation Related Code */
        /* Make sure FrameAnimation constructor reflects the size of the sprites drawn */
        private FrameAnimation body = new FrameAnimation(1, 543, 224, 16, 32);
        private FrameAnimation bodyTats = new FrameAnimation(1, 454, 148, 612, 46);
        private FrameAnimation wheelBase = new FrameAnimation(1, 178, 178, 1095, 7);
        private FrameAnimation wheelDetail = new FrameAnimation(1, 178, 178, 1287, 7);

        private FrameAnimation clawFrontForward = new FrameAnimation(10, 256, 182, 1, 454);
        private FrameAnimation clawFrontBackward = new FrameAnimation(10, 256, 182, 1, 1031);

        private FrameAnimation clawBackForward = new FrameAnimation(10, 256, 182, 1, 262);
        private FrameAnimation clawBackBackward = new FrameAnimation(10, 256, 182, 1, 1223);

        private FrameAnimation tailForwards = new FrameAnimation(4, 320, 175, 48, 653);
        private FrameAnimation tailTatsForwards = new FrameAnimation(4, 320, 175, 48, 846);

        private FrameAnimation tailBackwards = new FrameAnimation(4, 320, 175, 1008, 653);
        private FrameAnimation tailTatsBackwards = new FrameAnimation(4, 320, 175, 1008, 846);


        /// <summary>
        /// The active claw and tail strips, picked from the pairs above by Update's state machine
        /// and read by Draw.
        /// </summary>
        private FrameAnimation clawFront;
        private FrameAnimation clawBack;

        private FrameAnimation tail;
        private FrameAnimation tailTats;
        /* End of Sprite Sheet and Animation Related Code */

        // Just an interesting tidbit, because the wheel sprites rotate around their actual center, rather than the wheel
        // origin, it's easier to just rotate the smaller wheel then draw it to where we need it.
        public Vector2 wheelOrigin = new Vector2(390, 135); // This was the center of the wheel in the sprite sheet. 
        /// <summary>
        /// The constructor multiplies this by scale, along with wheelOrigin and glowOrigin, so
        /// (116, 200) becomes about (154.7, 266.7). clawOrigin and tailOrigin are not scaled and
        /// are used as written.
        /// </summary>
        private Vector2 smallWheelOrigin = new Vector2(116, 200); 
        private Vector2 wheelCenter; // Used when we draw the wheel to the screen, this is the point around which the wheel rotates.
        private Vector2 glowOrigin = new Vector2(-250, -41); // Since the body parts glow and scorpion is drawn with an offset,
        // this is used for the glow-ing parts

        private Vector2 tailOrigin = new Vector2(-945, 600); //Similar to glowOrigin. I know it's a bit hack-y, but it works.       

        public Vector2 laserPos; // Where the middle of the scorpion fires from.

        private Vector2 laserChargeOffset = new Vector2(0, 0);
        private Vector2 clawOrigin = new Vector2(369, -145); // Similar to GlowOrigin and tailorigin.

        
        /// <summary>
        /// Swings between colorHigh and colorLow on every Update and tints the body and tail glow
        /// layers.
        /// </summary>
        private Color glowColor;
        private Color colorHigh = new Color(127, 255, 0, 255);
        private Color colorLow = new Color(70, 140, 0, 255);

        /// <summary>
        /// Dash contact area, 64 by 200, moved to the boss's X and 64 below its Y while dashing.
        /// </summary>
        public Rectangle dashRect = new Rectangle(0, 0, 64, 200);

        private Texture2D laserTexture;

        private Texture2D laserChargeTexture;

        // Booleans that check for certain states.
        private bool colorIncreasing;
        /// <summary>
        /// Set on entering Firing: true when the target's Y is under 1153, which selects the
        /// forward tail strip and the upper laser position.
        /// </summary>
        private bool shootHigh;


        //Rotation Variables. Wheels are treated seperately because their rotation speed is based on the scorpion's speed.
        private float smallWheelRot;
        private float wheelRot;
        /// <summary>
        /// Grows by 0.0013 per update while a dash charges, speeding up the wheel spin. It is reset
        /// to zero on entering Dash.
        /// </summary>
        private float wheelAccel;

        //Scale of how much of the laser charge should be drawn.
        private float colorInterp = 1f;
        /// <summary>
        /// Size of the laser charge sprite in Draw, raised and lowered by the Firing charge curve.
        /// </summary>
        public float laserChargeScale;
        private float scale = 1.3333f; // Each pixel from the spritesheet is 1.3333 pixels in a level.

        /// <summary>
        /// Updates left in Idle: 30 before the first attack, then 90 after each laser burst or
        /// recoil.
        /// </summary>
        private int idleTimer = 30;
        public int recoilTimer;
        public int laserChargingTimer;
        private int laserFiringTimer;
        public int dashChargingTimer;
        /// <summary>
        /// Each value must match a case in Update's switch exactly; an unmatched string runs no
        /// state logic.
        /// </summary>
        private string state = "Idle"; //The AI of this boss is based on a basic state machine of four states: Idle, Firing, Dash, and Recoil.

        /// <summary>
        /// True only on updates that add a Laser, and cleared at the start of each Update.
        /// </summary>
        public bool firedLaser;

        public BossScorpion(Texture2D spriteSheet, Texture2D laserTexture, Texture2D laserCharge, Vector2 position, Camera camera, int hp)
        {
            this.spriteSheet = spriteSheet;
            // Half the wheel frame's width and height, used as the rotation point for both wheels
            // in Draw.
            this.wheelCenter.X = this.wheelBase.CurrentRect.Width / 2;
            this.wheelCenter.Y = this.wheelBase.CurrentRect.Height / 2;


            this.position = position;
            this.laserTexture = laserTexture;
            this.laserChargeTexture = laserCharge;
            this.camera = camera;
            this.maxHP = this.HP = hp;
            this.glowColor = this.colorHigh;

            this.smallWheelOrigin *= this.scale;
            this.wheelOrigin *= this.scale;
            this.glowOrigin *= this.scale;

            this.deathExplosionDist = 300f;
            this.deathOrigin = new Vector2(335, 125);

            // Only sizes are set here. Update writes every box's position on each call, and box
            // 1's height and box 3's width also change with the tail frame.
            hitBoxes = new Rectangle[5];

            hitBoxes[0].Width = 600;
            hitBoxes[0].Height = 60;

            hitBoxes[1].Width = 50;

            hitBoxes[2].Width = 120;
            hitBoxes[2].Height = 45;

            hitBoxes[3].Height = 65;

            hitBoxes[4].Width = 550;
            hitBoxes[4].Height = 50;

            // weakPoints[0] stays beside the body, while weakPoints[1] follows the tail tip
            // through the frame table in Update.
            weakPoints = new Rectangle[2];

            weakPoints[0].Width = 32;
            weakPoints[0].Height = 72;


            weakPoints[1].Width = 40;
            weakPoints[1].Height = 40;
            
            // Starts with the claws on the forward strips, paused.
            clawBack = clawBackForward;
            clawFront = clawFrontForward;

            clawBack.FramesPerSecond = 0;
            clawFront.FramesPerSecond = 0;

            // Starts paused on backwards frame 3. In Update's hit box table that pose equals
            // forwards frame 0, the lowered tail.
            tail = tailBackwards;
            tailTats = tailTatsBackwards;

            tail.CurrentFrame = 3;
            tailTats.CurrentFrame = 3;

            tail.FramesPerSecond = 0;
            tailTats.FramesPerSecond = 0;
            
            this.Constructor();
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Player> playerList, GameTime gameTime)
        {
            // hit and firedLaser describe only the current update, so they are cleared first.
            this.hit = false;
            this.firedLaser = false;
            // colorInterp starts at 1 and first falls, moving 0.02 per update and reversing at
            // either end. The tint therefore crosses from colorLow to colorHigh and back over
            // roughly 50 updates each way.
            this.colorInterp = this.colorIncreasing ? this.colorInterp + 0.02f : this.colorInterp - 0.02f;
            if (this.colorInterp >= 1 || this.colorInterp <= 0)
            {
                this.colorIncreasing = !this.colorIncreasing;
            }
            this.glowColor = Color.Lerp(this.colorHigh, this.colorLow, this.colorInterp);

            // Boxes 0 and 4 and weak point 0 keep fixed offsets from position, and box 1 keeps a
            // fixed X.
            this.hitBoxes[0].X = (int)this.position.X + 35;
            this.hitBoxes[0].Y = (int)this.position.Y + 155;

            this.hitBoxes[1].X = (int)this.position.X + 635;
            this.hitBoxes[4].X = (int)this.position.X + 85;

            this.hitBoxes[4].Y = (int)this.position.Y + 100;

            this.weakPoints[0].X = (int)this.position.X + 4;
            this.weakPoints[0].Y = (int)this.position.Y + 155;

            // The table is mirrored: forwards frame k gives the same boxes as backwards frame 3 -
            // k. Forwards 0 and backwards 3 are the lowered tail, and forwards 3 and backwards 0
            // are the raised one.
            switch (this.tail.CurrentFrame)
            {
                case 0:
                    if (this.tail.Equals(this.tailForwards))
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 70;
                        this.hitBoxes[1].Height = 285;

                        this.hitBoxes[2].X = (int)this.position.X + 350;
                        this.hitBoxes[2].Y = (int)this.position.Y - 5;

                        // Box 3 always sits 95 right of and 65 above box 2. Only its width
                        // changes, from 250 in the lowest pose to 100 in the highest.
                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 250;

                        this.weakPoints[1].X = (int)this.position.X + 310;
                        this.weakPoints[1].Y = (int)this.position.Y - 4;
                    }
                    else
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 140;
                        this.hitBoxes[1].Height = 355;

                        this.hitBoxes[2].X = (int)this.position.X + 445;
                        this.hitBoxes[2].Y = (int)this.position.Y - 140;

                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 100;

                        this.weakPoints[1].X = (int)this.position.X + 405;
                        this.weakPoints[1].Y = (int)this.position.Y - 136;

                    }
                    break;

                case 1:
                    if (this.tail.Equals(this.tailForwards))
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 100;
                        this.hitBoxes[1].Height = 315;

                        this.hitBoxes[2].X = (int)this.position.X + 370;
                        this.hitBoxes[2].Y = (int)this.position.Y - 60;

                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 200;
                        this.weakPoints[1].X = (int)this.position.X + 330;
                        this.weakPoints[1].Y = (int)this.position.Y - 56;
                    }
                    else
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 120;
                        this.hitBoxes[1].Height = 335;

                        this.hitBoxes[2].X = (int)this.position.X + 405;
                        this.hitBoxes[2].Y = (int)this.position.Y - 105;

                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 150;

                        this.weakPoints[1].X = (int)this.position.X + 365;
                        this.weakPoints[1].Y = (int)this.position.Y - 101;
                    }
                    break;

                case 2:
                    if (this.tail.Equals(this.tailForwards))
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 120;
                        this.hitBoxes[1].Height = 335;

                        this.hitBoxes[2].X = (int)this.position.X + 405;
                        this.hitBoxes[2].Y = (int)this.position.Y - 105;

                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 150;
                        this.weakPoints[1].X = (int)this.position.X + 365;
                        this.weakPoints[1].Y = (int)this.position.Y - 101;
                    }
                    else
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 100;
                        this.hitBoxes[1].Height = 315;

                        this.hitBoxes[2].X = (int)this.position.X + 370;
                        this.hitBoxes[2].Y = (int)this.position.Y - 60;

                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 200;

                        this.weakPoints[1].X = (int)this.position.X + 330;
                        this.weakPoints[1].Y = (int)this.position.Y - 56;
                    }
                    break;

                case 3:
                    if (this.tail.Equals(this.tailForwards))
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 140;
                        this.hitBoxes[1].Height = 355;

                        this.hitBoxes[2].X = (int)this.position.X + 445;
                        this.hitBoxes[2].Y = (int)this.position.Y - 140;

                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 100;
                        this.weakPoints[1].X = (int)this.position.X + 405;
                        this.weakPoints[1].Y = (int)this.position.Y - 136;
                    }
                    else
                    {
                        this.hitBoxes[1].Y = (int)this.position.Y - 70;
                        this.hitBoxes[1].Height = 285;

                        this.hitBoxes[2].X = (int)this.position.X + 350;
                        this.hitBoxes[2].Y = (int)this.position.Y - 5;

                        this.hitBoxes[3].X = this.hitBoxes[2].X + 95;
                        this.hitBoxes[3].Y = this.hitBoxes[2].Y - 65;
                        this.hitBoxes[3].Width = 250;
                        this.weakPoints[1].X = (int)this.position.X + 310;
                        this.weakPoints[1].Y = (int)this.position.Y - 4;
                    }
                    break;

            }

            switch (this.state)
            {
                case "Idle":
                    // Idle puts the claws back on the forward strips and pauses them on every
                    // update.
                    this.clawFront = this.clawFrontForward;
                    this.clawBack = this.clawBackForward;
                    this.clawBack.FramesPerSecond = 0;
                    this.clawFront.FramesPerSecond = 0;

                    this.idleTimer--;

                    //When the idle timer runs out, the scorpion either dashes or charges his laser.
                    if (this.idleTimer <= 0)
                    {

                        // A target with Y above 1345, lower on screen, triggers a dash; any other
                        // target starts a laser charge.
                        this.target = chooseRandomPlayer(playerList);
                        if(this.target.position.Y > 1345){
                            this.state = "Dash";
                            // Gives 150 updates of wheel spin-up before the boss starts moving.
                            this.dashChargingTimer = 150;
                            this.wheelAccel = 0;
                            break;
                        }

                        this.state = "Firing";
                        // Sets 120 updates of charge, then 60 updates of firing, with the charge
                        // sprite restarting at zero size.
                        this.laserChargingTimer = 120;
                        this.laserFiringTimer = 60;
                        this.laserChargeScale = 0;

                        if (this.target.position.Y < 1153)
                        {
                            this.shootHigh = true;
                        }
                        else
                        {
                            this.shootHigh = false;
                        }
                    }
                    break;

                case "Firing":
                    // Charge curve: for timer values 119 down to 72 the scale stays at 0. From 71
                    // to 1 it grows 0.02 per update, to about 1.42. Once firing begins it shrinks
                    // 0.02 per update while above zero.
                    this.laserChargingTimer--;
                    //Cool down for the laser charge.
                    if (this.laserChargingTimer <= 0 || this.laserChargingTimer >= 120 - 48)
                    {
                        if (this.laserChargeScale > 0)
                        {
                            this.laserChargeScale -= 0.02f;
                        }
                    }
                    else
                    {
                        this.laserChargeScale += 0.02f;
                    }

                    if (this.shootHigh)
                    {
                        // Switching to the forward strip restarts at frame 0, which matches the
                        // lowered pose the backwards strip ends on. Staying on the same strip
                        // keeps its current frame.
                        bool resetTail = false;
                        if (this.tail.Equals(this.tailBackwards))
                        {
                            resetTail = true;
                        }
                        this.tail = this.tailForwards;
                        this.tailTats = this.tailTatsForwards;

                        if (resetTail)
                        {
                            this.tail.CurrentFrame = 0;
                            this.tailTats.CurrentFrame = 0;
                        }

                        // Plays at 5 frames per second until frame 3, then holds there.
                        if (this.tail.CurrentFrame != 3)
                        {
                            this.tail.FramesPerSecond = 5;
                            this.tailTats.FramesPerSecond = 5;
                        }
                        else
                        {
                            this.tail.FramesPerSecond = 0;
                            this.tailTats.FramesPerSecond = 0;
                        }
                        // Muzzle point for the raised tail; the lowered pose below uses a
                        // different point.
                        this.laserPos.X = (int)this.position.X + 412;
                        this.laserPos.Y = (int)this.position.Y - 116;
                    }


                    else
                    {
                        bool resetTail = false;
                        if (this.tail.Equals(this.tailForwards))
                        {
                            resetTail = true;
                        }
                        this.tail = this.tailBackwards;
                        this.tailTats = this.tailTatsBackwards;
                        if (resetTail)
                        {
                            this.tail.CurrentFrame = 0;
                            this.tailTats.CurrentFrame = 0;
                        }


                        if (this.tail.CurrentFrame != 3)
                        {
                            this.tail.FramesPerSecond = 5;
                            this.tailTats.FramesPerSecond = 5;
                        }
                        else
                        {
                            this.tail.FramesPerSecond = 0;
                            this.tailTats.FramesPerSecond = 0;
                        }
                        this.laserPos.X = (int)this.position.X + 316;
                        this.laserPos.Y = (int)this.position.Y + 17;
                    }
                    // After the charge ends, a Laser is added and firedLaser set on every update
                    // for 60 updates. The boss then returns to Idle for 90 updates.
                    if (this.laserChargingTimer <= 0)
                    {

                        ordnanceList.Add(new Laser(this.laserTexture, this.laserChargeTexture, this.laserPos.X, this.laserPos.Y, 180, 0.75f));
                        this.firedLaser = true;
                        this.laserFiringTimer--;
                        if (this.laserFiringTimer <= 0)
                        {
                            this.state = "Idle";
                            this.idleTimer = 90;
                        }
                    }
                    break;

                case "Dash":
                    // While charging, the code after this if spins the wheel up without moving the
                    // boss.
                    this.dashChargingTimer--;
                    if (this.dashChargingTimer <= 0)
                    {

                        // Moves left 15 pixels per update once velocity is applied at the end of
                        // Update.
                        this.velocity.X = -15;
                        this.clawBack = this.clawBackForward;
                        this.clawFront = this.clawFrontForward;
                        this.clawBack.FramesPerSecond = 26;
                        this.clawFront.FramesPerSecond = 26;
                        if (this.position.X < 9548)
                        {
                            this.state = "Recoil";
                            this.position.X = 9548;
                            this.velocity.X = 0;
                            this.recoilTimer = 30;
                            // Past the left limit the boss clamps to 9548 and enters Recoil, and
                            // overlapping players take 20. This test uses dashRect where the
                            // previous update left it, because it is moved only below.
                            for (int i2 = 0; i2 < playerList.Count; i2++)
                            {
                                if (this.dashRect.Intersects(playerList[i2].rect))
                                {
                                    playerList[i2].Damage(20);
                                }
                            }
                        }
                        // Tracks the boss; every overlapping player takes 0.5 damage per update
                        // and is pushed at the dash speed.
                        this.dashRect.X = (int)this.position.X;
                        this.dashRect.Y = (int)this.position.Y + 64;
                        for (int i = 0; i < playerList.Count; i++)
                        {
                            if (this.dashRect.Intersects(playerList[i].rect))
                            {

                                playerList[i].Damage(0.5f);
                                playerList[i].velocity.X = -15;


                            }
                        }
                        // Leaving here skips the spin-up code, so while dashing the wheel turns
                        // from velocity instead.
                        break;
                    }

                    // After the full 150-update charge, wheelAccel reaches 0.195. The wheel is
                    // then turning about 0.146 radians per update in the negative direction as the
                    // dash begins.
                    this.wheelAccel += 0.0013f;
                    this.wheelRot -= this.wheelAccel / this.scale;
                    break;
                case "Recoil":
                    // Rolls right at 5 pixels per update, with the claws on the backward strips at
                    // 8 frames per second.
                    this.velocity.X = 5;
                    this.recoilTimer--;
                    this.clawBack = this.clawBackBackward;
                    this.clawFront = this.clawFrontBackward;
                    this.clawBack.FramesPerSecond = 8;
                    this.clawFront.FramesPerSecond = 8;
                    if (this.recoilTimer > 0)
                    {
                        // Shake strength falls with recoilTimer, from 29 down to 1, then stops.
                        this.camera.ScreenShake(this.recoilTimer);
                    }
                    // The trip from 9548 to 10914 is 1366 pixels, about 274 updates at this speed,
                    // before Idle resumes.
                    if (this.position.X > 10914)
                    {
                        this.state = "Idle";
                        this.position.X = 10914;
                        this.velocity.X = 0;
                        this.idleTimer = 90;
                    }
                    break;
            }
            // Wheels turn from horizontal speed. At -15 the big wheel turns -0.16875 / 1.3333 ≈
            // -0.127 radians per update, and the small one about three times that.
            this.smallWheelRot += (velocity.X * .01125f) / 0.33f / this.scale;
            this.wheelRot += (velocity.X * .01125f) / this.scale;

            // Movement comes after every state has set velocity, so a state's change takes effect
            // in the same update.
            this.position += this.velocity;

            // The base update runs after the move, and then the claw and tail strips advance.
            base.Update(wallList, ordnanceList, playerList, gameTime);
            this.clawFront.Update(gameTime);
            this.clawBack.Update(gameTime);
           
            this.tail.Update(gameTime);
            this.tailTats.Update(gameTime);
        }

        /// <summary>
        /// XNA scales about the origin, so drawing at position + o with origin o puts the sprite's
        /// top-left at position + o(1 - scale). For clawOrigin (369, -145) at 1.3333 that is about
        /// (-123, 48) from position. The same rule places the glow and tail layers.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The back claw and the small wheel are drawn first, behind the rest of the body.
            spriteBatch.Draw(this.spriteSheet, this.position + this.clawOrigin, this.clawBack.CurrentRect, Color.White, 0, this.clawOrigin, this.scale, SpriteEffects.None, 0);
            // The small wheel draws at 1.3333 × 0.225 ≈ 0.3 scale, centred on smallWheelOrigin.
            // Its base stays unrotated and only the detail layer turns.
            spriteBatch.Draw(this.spriteSheet, this.position + this.smallWheelOrigin, this.wheelBase.CurrentRect, Color.White, 0, this.wheelCenter, this.scale * .225f, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, this.position + this.smallWheelOrigin, this.wheelDetail.CurrentRect, Color.White, this.smallWheelRot, this.wheelCenter, this.scale * .225f, SpriteEffects.None, 0);

            // Main body and its glowing parts are drawn.
            spriteBatch.Draw(this.spriteSheet, this.position, this.body.CurrentRect, Color.White, 0, Vector2.Zero, this.scale, SpriteEffects.None, 0);
            // Glow layers reuse the same sheet, tinted with the pulsing glowColor.
            spriteBatch.Draw(this.spriteSheet, this.position + this.glowOrigin, this.bodyTats.CurrentRect, this.glowColor, 0F, this.glowOrigin, this.scale, SpriteEffects.None, 0);

            // Claw is drawn
            spriteBatch.Draw(this.spriteSheet, this.position + this.clawOrigin, this.clawFront.CurrentRect, Color.White, 0, this.clawOrigin, this.scale, SpriteEffects.None, 0);


           

            // Tail is drawn.
            spriteBatch.Draw(this.spriteSheet, this.position + this.tailOrigin, this.tail.CurrentRect, Color.White, 0, this.tailOrigin, this.scale, SpriteEffects.None, 0);
            // Drawn after the tail with the same origin, so the glow overlays it exactly.
            spriteBatch.Draw(this.spriteSheet, this.position + this.tailOrigin, this.tailTats.CurrentRect, this.glowColor, 0, this.tailOrigin, this.scale, SpriteEffects.None, 0);



            // Wheel  is drawn.
            spriteBatch.Draw(this.spriteSheet, this.position + this.wheelOrigin, this.wheelBase.CurrentRect, Color.White, 0, this.wheelCenter, this.scale, SpriteEffects.None, 0);
            // Both wheel layers use wheelCenter as origin, so they sit centred on wheelOrigin and
            // spin in place.
            spriteBatch.Draw(this.spriteSheet, this.position + this.wheelOrigin, this.wheelDetail.CurrentRect, Color.White, this.wheelRot, this.wheelCenter, this.scale, SpriteEffects.None, 0);

            // Laser charge is drawn last to avoid any sprite overlap, such as the wheel drawn over the gun.
            if (state == "Firing")
            {
                // Drawn only in Firing. Source point (32, 32) sits on laserPos and
                // laserChargeScale sets the size, so at 0 the sprite is invisible.
                spriteBatch.Draw(this.laserChargeTexture, this.laserPos + this.laserChargeOffset, null, Color.Chartreuse, 0F, Vector2.One * 32, this.laserChargeScale, SpriteEffects.None, 0);
            }


        }
    }
}
