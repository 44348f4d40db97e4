/*
 * Adds a Lemming enemy to the shared enemy list from a shoot-through wall tile. Update counts
 * calls in timer and, when the count reaches spawnTime (60), creates one lemming facing the
 * spawner's direction and restarts the count at 0.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    //A vent in a solid block that sends out a virus lemming every spawnTime frames. The game shows the warning once timer passes 45.
    public class LemmingSpawn : Wall
    {
        public bool rightFacing;
        public int timer;
        int spawnTime = 60;
        Texture2D lemmingTexture;
        Texture2D shrapnelTexture;

        public LemmingSpawn(Texture2D lemmingTexture, Texture2D shrapnelTexture, bool rightFacing, int X, int Y)
        {
            position.X = X;
            position.Y = Y;
            this.rightFacing = rightFacing;
            this.lemmingTexture = lemmingTexture;
            this.shrapnelTexture = shrapnelTexture;
            shootThrough = true;
            rect = new Rectangle(X, Y, 64, 64);
        }

        public void Update(List<Enemy> enemyList)
        {
            timer++;
            if (timer >= spawnTime)
            {
                // The lemming appears 16 pixels below the tile's top, just past the tile's right
                // edge or 48 pixels left of its left edge, so it starts outside the 64-pixel tile.
                Lemming lemming = new Lemming(lemmingTexture, new Vector2(position.X + (rightFacing ? 64 : -48), position.Y + 16), 1, 10, shrapnelTexture);
                lemming.rightFacing = rightFacing;
                enemyList.Add(lemming);
                timer = 0;
            }
        }
    }
}
