/*
 * A movable block that counts as a wall. While held it rides above its player; otherwise it falls
 * under gravity, stops against solid walls and can rest on other grounded blocks. It is built
 * either from a texture or from a frozen enemy, which it takes over and draws in light blue using
 * the enemy's current animation frame. Update resolves vertical and then horizontal collisions
 * using probe rectangles that rectUpdate builds from the velocity. On the frame it first lands, it
 * records the players and enemies it overlaps and drops each one once they no longer overlap.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    public class WallPickup : Wall
    {
        public Vector2 velocity;
        public bool held;
        public bool OnGround;
        public Player player;
        public Rectangle vertRect, horizRect;
        public List<Enemy> stuckEnemies = new List<Enemy>();
        public List<Player> stuckPlayers = new List<Player>();

        private Enemy enemy;
        private Vector2 drawOffset;

        public WallPickup(Texture2D texture, Vector2 position)
        {
            this.texture = texture;
            this.position = position;
            // Blocks built from a texture are 64 by 64.
            rect = new Rectangle((int)position.X, (int)position.Y, 64, 64);
            rectUpdate();
        }
        public WallPickup(Enemy enemy)
        {
            this.enemy = enemy;
            texture = enemy.sprite;
            rect = enemy.rect;
            position = new Vector2(rect.X, rect.Y);
            // drawOffset keeps the enemy sprite in the same place relative to its collision box as
            // before.
            drawOffset = enemy.position + enemy.spriteOffset - position;
            frozen = true;
            breakable = true;
            HP = 10;
            // The enemy is marked not alive, and the block keeps it only for drawing.
            enemy.alive = false;
            rectUpdate();
        }

        /// <summary>
        /// horizRect is rect shifted by velocity.X and made 2 pixels shorter; vertRect is shifted
        /// by velocity.Y plus 1 and made 2 pixels narrower, so each probe tests one axis only. For
        /// example, rect (0,0,64,64) with velocity (3,5) gives horizRect (3,1,64,62) and vertRect
        /// (1,6,62,64). It must be called again after each change to position or velocity.
        /// </summary>
        public void rectUpdate()
        {
            rect.X = (int)position.X;
            rect.Y = (int)position.Y;
            horizRect = vertRect = rect;
            horizRect.Height = rect.Height - 2;
            horizRect.X = (int)(rect.X + velocity.X);
            horizRect.Y = rect.Y + 1;
            vertRect.Width = rect.Width - 2;
            vertRect.X = rect.X + 1;
            vertRect.Y = (int)(rect.Y + velocity.Y + 1);
        }

        private bool Solid(Wall wall)
        {
            // Standard walls that are not jump-through and slants count as solid. Other blocks
            // count only while they rest on the ground, and the block itself never does.
            return wall != this && ((wall is WallStandard && !wall.jumpThrough) || wall is WallSlant || (wall is WallPickup && ((WallPickup)wall).OnGround));
        }

        public void Update(List<Wall> walls, List<Player> players, List<Enemy> enemies)
        {
            if (held)
            {
                // While held, the block sits centred above the player, 25 pixels higher for Ram,
                // and skips all physics.
                position.X = player.Center.X - rect.Width / 2;
                position.Y = player.position.Y - rect.Height - (player.name == Player.character.Ram ? 25 : 0);
                rectUpdate();
                return;
            }
            bool landed = false;
            velocity.Y += 0.5f;
            rectUpdate();
            for (int i = 0; i < walls.Count; i++)
            {
                // The vertical probe reaches 1 pixel past the velocity, so a resting block keeps
                // finding its floor and landed stays true every frame.
                if (Solid(walls[i]) && vertRect.Intersects(walls[i].rect))
                {
                    // A wall below snaps the block onto it and counts as landing; a wall above
                    // stops it at that wall's bottom.
                    if (rect.Center.Y < walls[i].rect.Center.Y)
                    {
                        position.Y = walls[i].rect.Top - rect.Height;
                        landed = true;
                    }
                    else
                        position.Y = walls[i].rect.Bottom;
                    velocity.Y = 0;
                    rectUpdate();
                }
            }
            position.Y += velocity.Y;
            rectUpdate();
            for (int i = 0; i < walls.Count; i++)
            {
                if (Solid(walls[i]) && horizRect.Intersects(walls[i].rect))
                {
                    // The block is pushed out to whichever side of the wall it is on.
                    position.X = rect.Center.X < walls[i].rect.Center.X ? walls[i].rect.Left - rect.Width : walls[i].rect.Right;
                    velocity.X = 0;
                    rectUpdate();
                }
            }
            position.X += velocity.X;
            rectUpdate();

            // On the first landing frame it stops, lets go of the player and records whatever it
            // overlaps. Setting OnGround afterwards keeps this from repeating while it rests.
            if (landed && !OnGround)
            {
                velocity = Vector2.Zero;
                player = null;
                for (int i = 0; i < players.Count; i++)
                    if (players[i].rect.Intersects(rect))
                        stuckPlayers.Add(players[i]);
                for (int i = 0; i < enemies.Count; i++)
                    if (enemies[i].rect.Intersects(rect))
                        stuckEnemies.Add(enemies[i]);
            }
            OnGround = landed;
            // A player or enemy stays in the list only while it still overlaps the block.
            stuckPlayers.RemoveAll(item => !item.rect.Intersects(rect));
            stuckEnemies.RemoveAll(item => !item.rect.Intersects(rect));
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // A texture block draws as a plain wall; an enemy block draws that enemy's current
            // frame, scale and facing.
            if (enemy == null)
                base.Draw(spriteBatch);
            else
                spriteBatch.Draw(texture, position + drawOffset, enemy.currentAnim.CurrentRect, Color.LightBlue, 0, Vector2.Zero, enemy.spriteScale, enemy.rightFacing ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
        }
    }
}
