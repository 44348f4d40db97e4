/*
 * Turns a boss's HP into a bar width of up to 360 px and a red-to-green color. It also keeps a
 * trailing drain width that catches up with losses gradually; the gap between the two is published
 * to Engine.healthParticles each update. Once fadingOut is set, alpha falls to zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class BossHealthBar
    {
        Boss boss;
        public Rectangle healthRect = new Rectangle(14, 0, 360, 32);
        public Color healthColor = Color.LimeGreen;
        public bool fadingOut;
        Vector2 position = new Vector2(76, 160);
        int fullWidth = 360;
        float drainWidth = 360;
        float alpha = 1f;

        public BossHealthBar(Boss boss)
        {
            this.boss = boss;
        }

        public void Update()
        {
            // The clamp keeps the ratio within 0 to 1 for overheal or negative HP; HP 150 of 300
            // gives width 180 and a color halfway between red and green.
            float ratio = MathHelper.Clamp(boss.HP / boss.maxHP, 0f, 1f);
            healthRect.Width = (int)(fullWidth * ratio);
            healthColor = Color.Lerp(Color.Red, Color.LimeGreen, ratio);

            if (drainWidth > healthRect.Width)
                drainWidth = Math.Max(healthRect.Width, drainWidth - Math.Max(1f, (drainWidth - healthRect.Width) * 0.05f));
            else
                drainWidth = healthRect.Width;
            Engine.healthParticles = (int)(drainWidth - healthRect.Width);

            if (fadingOut)
                alpha = Math.Max(0f, alpha - 1f / 60f);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Engine.sprHealthBarBase, position, Color.White * alpha);
            spriteBatch.Draw(Engine.sprHealthBarBlack, position, Color.White * alpha);
            // The source rectangle crops the bar texture to the current width, so the bar is cut
            // off rather than squashed.
            spriteBatch.Draw(Engine.sprHealthBar, position + new Vector2(healthRect.X, healthRect.Y),
                new Rectangle(healthRect.X, healthRect.Y, healthRect.Width, Engine.sprHealthBar.Height), healthColor * alpha);
        }
    }
}
