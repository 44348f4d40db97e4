/*
 * Runs a player-steered chain of ordnance. The head, which the player controls through
 * centipedeControlled, spawns up to ten body segments, one per Update, each listed in its parent's
 * centipedesFollowing. Segments copy the angle of the piece ahead, so a turn travels down the
 * chain one segment per update, and each piece moves 16 pixels in a direction picked from its
 * angle. When the head's lifetime ends or it leaves the screen, Kill hands the follower list to
 * the first segment, which becomes the new head, and dead centipedes in the ordnance list are
 * reused through Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class centipede : Ordnance
    {
        Texture2D spriteBody;
        public int lifeLeft = 180;
        public List<centipede> centipedesFollowing = new List<centipede>();
        /// <summary>
        /// Skips movement on the first update after creation or reset, so a new segment first
        /// appears where it was placed.
        /// </summary>
        bool justCreated = true;
        int speed = 16;
        int angle;
        /// <summary>
        /// Set to 10 only by the head constructor and the head Reset; the segment constructor
        /// leaves it untouched.
        /// </summary>
        int centpedesLeft;
        centipede parent;

        /// <summary>
        /// Head constructor: starts at the player's bulletStart, facing the player's angle, with a
        /// 12 by 12 hit box whose corner is at the center.
        /// </summary>
        public centipede(Texture2D texture, Texture2D texture2, Player player, float damage)
        {
            sprite = texture;
            spriteBody = texture2;
            this.player = player;
            center = player.bulletStart;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 12, 12);
            this.damage = damage;
            angle = player.angle;
            centpedesLeft = 10;
        }
        public void Reset(Texture2D texture, Texture2D texture2, Player player, float damage)
        {
            sprite = texture;
            spriteBody = texture2;
            this.player = player;
            center = player.bulletStart;
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 12, 12);
            this.damage = damage;
            angle = player.angle;
            centpedesLeft = 10;
            alive = true;
            lifeLeft = 180;
            justCreated = true;
        }
        /// <summary>
        /// Segment constructor: joins the parent's list and starts on the center of the piece
        /// ahead, which is the parent for the first segment and the previous follower otherwise.
        /// </summary>
        public centipede(Texture2D texture, Texture2D texture2, Player player, float damage, centipede parent)
        {
            sprite = texture;
            spriteBody = texture2;
            this.player = player;
            this.parent = parent;
            parent.centipedesFollowing.Add(this);
            int index = parent.centipedesFollowing.IndexOf(this);
            if (index == 0)
            {
                center.X = parent.center.X;
                center.Y = parent.center.Y;
            }
            else
            {
                center.X = parent.centipedesFollowing[index - 1].center.X;
                center.Y = parent.centipedesFollowing[index - 1].center.Y;
            }
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 12, 12);
            this.damage = damage;
        }
        public void Reset(Texture2D texture, Texture2D texture2, Player player, float damage, centipede parent)
        {
            sprite = texture;
            spriteBody = texture2;
            this.player = player;
            this.parent = parent;
            parent.centipedesFollowing.Add(this);
            int index = parent.centipedesFollowing.IndexOf(this);
            if (index == 0)
            {
                center.X = parent.center.X;
                center.Y = parent.center.Y;
            }
            else
            {
                center.X = parent.centipedesFollowing[index - 1].center.X;
                center.Y = parent.centipedesFollowing[index - 1].center.Y;
            }
            spriteSize.X = sprite.Width;
            spriteSize.Y = sprite.Height;
            rectArray = new Rectangle[1];
            rectArray[0] = new Rectangle((int)center.X, (int)center.Y, 12, 12);
            this.damage = damage;
            alive = true;
            lifeLeft = 180;
            justCreated = true;
        }
        /// <summary>
        /// The controlled head grows while it has fewer than 16 followers and spawns left, and
        /// takes the player's angle. A segment copies the angle of the piece ahead of it, while a
        /// head that is neither controlled nor a segment does not move.
        /// </summary>
        public override void Update(List<Ordnance> ordnanceList, Rectangle screenRect)
        {
            if (player.centipedeControlled == this)
            {
                if (centipedesFollowing.Count < 16 && centpedesLeft > 0)
                {
                    CreateCentipede(ordnanceList);
                }
                angle = player.angle;
                if (!justCreated)
                {
                    PointDir();
                }
                else
                {
                    justCreated = false;
                }
            }
            else if (parent != null)
            {
                int index = parent.centipedesFollowing.IndexOf(this);
                if (index == 0)
                {
                    angle = parent.angle;
                }
                else
                {
                    angle = parent.centipedesFollowing[index - 1].angle;
                }
                if (!justCreated)
                {
                    PointDir();
                }
                else
                {
                    justCreated = false;
                }
            }
            UpdateRects();

            // Time runs down only while the center is on screen; once lifeLeft is 0 or the center
            // leaves screenRect, a head is killed, while a segment is left alive.
            if (lifeLeft > 0 && screenRect.Contains((int)center.X, (int)center.Y))
            {
                lifeLeft--;
            }
            else
            {
                if (parent == null)
                    Kill();
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(parent != null ? spriteBody : sprite, center, null, color, MathHelper.ToRadians(angle),
                spriteSize / 2f, Vector2.One * 1.33f, SpriteEffects.None, 0f);
        }
        void CreateCentipede(List<Ordnance> ordnanceList)
        {
            centipede tempCent;
            // Reuses the first dead centipede in the list when one exists, so the list does not
            // grow with every segment; the spawn count drops either way.
            if (ordnanceList.OfType<centipede>().Any(item => !item.alive))
            {
                tempCent = ordnanceList.OfType<centipede>().First(item => !item.alive);
                tempCent.Reset(sprite, spriteBody, player, damage, this);
            }
            else
            {
                tempCent = new centipede(sprite, spriteBody, player, damage, this);
                ordnanceList.Add(tempCent);
            }

            centpedesLeft--;
        }
        /// <summary>
        /// Called on the first follower with the old head's list: it removes itself from the front,
        /// takes control from the player and becomes parent of the rest, who keep their order.
        /// </summary>
        void BecomeParent(List<centipede> followers)
        {
            centipedesFollowing = followers;
            centipedesFollowing.RemoveAt(0);
            parent = null;
            player.centipedeControlled = this;
            centipedesFollowing.ForEach(item => item.parent = this);
        }
        public void Kill()
        {
            alive = false;
            // Control is cleared first and regained through BecomeParent when there are followers;
            // the old head then gets a fresh empty list, since the old list now belongs to the new
            // head.
            player.centipedeControlled = null;
            if (centipedesFollowing.Count > 0)
            {
                centipedesFollowing.First().BecomeParent(centipedesFollowing);
                centipedesFollowing = new List<centipede>();
            }
        }
        /// <summary>
        /// Moves 16 pixels per call. -180 and 0 go left and right, or down while the player
        /// crouches; -90 and -135 go up, -270 and -315 go down, -45 goes right and -225 goes left.
        /// Any other angle leaves the piece in place.
        /// </summary>
        void PointDir()
        {
            switch (angle)
            {
                case -180:
                    if (player.crouching)
                        center.Y += speed;
                    else
                        center.X -= speed;
                    break;
                case -135:
                    center.Y -= speed;
                    break;
                case -90:
                    center.Y -= speed;
                    break;
                case -45:
                    center.X += speed;
                    break;
                case 0:
                    if (player.crouching)
                        center.Y += speed;
                    else
                        center.X += speed;
                    break;
                case -315:
                    center.Y += speed;
                    break;
                case -270:
                    center.Y += speed;
                    break;
                case -225:
                    center.X -= speed;
                    break;
                default:
                    break;
            }
        }
    }
}
