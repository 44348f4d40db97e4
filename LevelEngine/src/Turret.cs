/*
 * A fixed enemy that refills a refire counter on each Update, checks whether any player is within
 * range, turns toward the closest one, and fires when its barrel points at that player and the
 * counter is full. Aim sets the aimed flag that Update reads, and Shoot resets the counter to 0.
 * With freezeCoeff 1 and maxRefireRate 60, shots are therefore 60 updates apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class Turret : Enemy
    {
        Player target;
        float refire;
        public int maxRefireRate;
        public float bulletSpeed, range, turnSpeed;
        public float angle = 180;
        bool targetInRange = false;
        bool aimed = false;

        public Turret(Texture2D sprite, Texture2D bullet, float X, float Y)
        {
            this.sprite = sprite;
            ordnanceTextures.Add(bullet);
            position.X = X;
            position.Y = Y;
            rightFacing = false;
            material = mat.mechanical;
            vaccuumable = false;
            rect.Width = 64;
            rect.Height = 64;
            Constructor();
        }

        void Shoot(List<Ordnance> ordnanceList)
        {
            // The bullet starts 32 pixels from the centre along the barrel angle, which is kept in
            // degrees.
            bullet b = new bullet(ordnanceTextures[0], Center.X + (float)Math.Cos(MathHelper.ToRadians(angle)) * 32, Center.Y + (float)Math.Sin(MathHelper.ToRadians(angle)) * 32, angle, bulletSpeed, damage, 0, 0, 16);
            b.origin = Ordnance.Origin.enemy;
            ordnanceList.Add(b);
            refire = 0;
            fired = true;
        }

        void Aim(List<Player> playerList)
        {
            // With no player in range the target is cleared, and both angle and aimed keep their
            // values from the last frame.
            target = targetInRange ? ClosestPlayer(playerList) : null;

            if (target != null)
            {
                angle = TurnToFace(Center, target.Center, angle, turnSpeed);
                // pointAngle is the direction from the target to the turret, so the barrel faces
                // the target when angle equals pointAngle plus or minus 180, give or take 2
                // degrees. For example, pointAngle 90 accepts angles from 268 to 272 or from -92
                // to -88.
                float pointAngle = MathHelper.ToDegrees((float)Math.Atan2(Center.Y - target.Center.Y, Center.X - target.Center.X));

                if ((angle >= pointAngle - 182 && angle <= pointAngle - 178) || (angle <= pointAngle + 182 && angle >= pointAngle + 178))
                {
                    aimed = true;
                }
                else
                {
                    aimed = false;
                }

                rightFacing = target.Center.X > Center.X;
            }
        }

        public override void Update(List<Wall> wallList, List<Ordnance> ordnanceList, List<Enemy> enemyList, List<Player> playerList, GameTime gameTime)
        {
            base.Update(wallList, ordnanceList, enemyList, playerList, gameTime);
            rectUpdate();

            if (refire < maxRefireRate)
            {
                refire += freezeCoeff;
            }

            // This is computed before Aim because Aim reads it.
            targetInRange = playerList.Any(item => Vector2.Distance(Center, item.Center) <= range);

            Aim(playerList);
            if (aimed && refire >= maxRefireRate && targetInRange)
            {
                Shoot(ordnanceList);
            }
        }
    }
}
