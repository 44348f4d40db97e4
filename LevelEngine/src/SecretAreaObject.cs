/*
 * A wall that bullets pass through and that fades out while any player overlaps it, then fades
 * back in once no player does. CheckIfPlayerBehind has to be called every frame for the alpha to
 * change.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class SecretAreaObject : Wall
    {
        private Vector2 drawOffset;
        private float alpha = 1;

        public SecretAreaObject(Texture2D texture, Vector2 position, Vector2 size, Vector2 drawOffset)
        {
            this.texture = texture;
            this.position = position;
            this.drawOffset = drawOffset;
            rect = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
            shootThrough = true;
        }

        public void CheckIfPlayerBehind(List<Player> players)
        {
            bool behind = false;
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].rect.Intersects(rect))
                    behind = true;
            }
            // Alpha moves by 0.05 per call, so a full fade from 1 to 0 takes 20 calls; the clamp
            // keeps alpha between 0 and 1.
            alpha = MathHelper.Clamp(alpha + (behind ? -0.05f : 0.05f), 0, 1);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position + drawOffset, new Color(Color.White, alpha));
        }
    }
}
