/*
 * Links pairs of teleport tiles. While a tile has a partner, each player or ordnance overlapping
 * it is moved beside that partner, on the side the partner's spawnLeft selects. The tile also
 * advances its animation and draws it mirrored when spawnLeft is set.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class TeleportTile : Wall
    {
        FrameAnimation anim = new FrameAnimation(5, 128, 192, 0, 0);
        /// <summary>
        /// Draw places this point of the frame at position, which the constructor sets to the
        /// rect's corner plus (32, 32), the horizontal center of the 64-wide rect.
        /// </summary>
        Vector2 origin = new Vector2(64, 96);
        public TeleportTile linkedTeleport;

        bool spawnLeft;

        public TeleportTile(Texture2D texture, int X, int Y, bool spawnLeft)
        {
            rect = new Rectangle(X, Y, 64, 128);
            this.spawnLeft = spawnLeft;
            this.texture = texture;
            position.X = X + 32;
            position.Y = Y + 32;
            this.anim.FramesPerSecond = 60;
            this.shootThrough = true;
        }

        public void Update(GameTime gameTime, List<Player> playerList, List<Ordnance> ordnanceList)
        {
            if (linkedTeleport != null)
            {
                for (int i = 0; i < playerList.Count; i++)
                {
                    if (playerList[i].rect.Intersects(rect))
                    {
                        if (linkedTeleport.spawnLeft)
                        {
                            // Players land 16 pixels left of the partner, or 9 pixels short of its
                            // right edge, and their top is set to the partner's top. Example: a
                            // partner at X 1000 and a player 40 wide gives 944 or 1055.
                            playerList[i].position.X = linkedTeleport.rect.X - playerList[i].rect.Width - 16;
                        }
                        else
                        {
                            playerList[i].position.X = linkedTeleport.rect.X + linkedTeleport.rect.Width - 9;
                        }
                        playerList[i].position.Y = linkedTeleport.rect.Y;
                    }
                }

                for (int i = 0; i < ordnanceList.Count; i++)
                {
                    if (ordnanceList[i].RectsColliding(rect))
                    {
                        if (linkedTeleport.spawnLeft)
                        {
                            ordnanceList[i].center.X = linkedTeleport.rect.X - ordnanceList[i].rectArray[0].Width - 16;
                        }
                        else
                        {
                            ordnanceList[i].center.X = linkedTeleport.rect.X + linkedTeleport.rect.Width - 9 + ordnanceList[i].rectArray[0].Width;
                        }
                        // Ordnance keeps its height relative to the tile by shifting by the
                        // difference in tile Y, unlike players, whose Y is set outright.
                        ordnanceList[i].center.Y += (linkedTeleport.rect.Y - rect.Y);


                    }
                }
            }

            anim.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, anim.CurrentRect, Color.White, 0f, origin, 1f, spawnLeft ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
        }
    }
}
