/*
 * A respawn location given in 64-pixel tiles that can measure the distance from itself to the
 * nearest player.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class RespawnPoint
    {
        public Vector2 position;
        public float closestPlayerDist;

        public void FindClosestPlayer(List<Player> playerList)
        {
            // If playerList is empty, 999999 stays as the result. Distances use each player's
            // position field, not its centre.
            closestPlayerDist = 999999;
            float distance;

            for (int i = 0; i < playerList.Count; i++)
            {
                distance = Vector2.Distance(position, playerList[i].position);
                if (distance < closestPlayerDist)
                    closestPlayerDist = distance;
            }
        }

        public RespawnPoint(float X, float Y)
        {
            // For example, tile (3, 2) becomes pixel (192, 128).
            position.X = X * 64;
            position.Y = Y * 64;
        }
    }
}
