/*
 * Collects the numbers from one run and turns them into a final score.
 */
using System;
using System.Linq;

namespace LevelEngine
{
    public class StatTracker
    {
        public float damageTaken = 0;
        public float damageDealt = 0;
        public int shotsFired = 0;
        public int shotsHit = 0;
        public float distanceTraveled = 0;
        public int enemiesKilled = 0;
        public int weaponsFound = 0;
        public int meleesHit = 0;
        public int timeTaken = 0;
        public int points = 0;
        public int continuesUsed = 0;
        public int basePoints = 0;
        /// <summary>
        /// Saves the starting score in basePoints, then rewrites points in place. It adds 50 per
        /// weapon found, whole damage dealt and 250 per life, subtracts whole damage taken, divides
        /// by continuesUsed and scales by 1 + Engine.difficulty / 4. Only the returned value is
        /// floored at 0.
        /// </summary>
        public int CalculatePoints(int livesLeft)
        {
            basePoints = points;
            points += weaponsFound * 50;
            points += (int)damageDealt;
            points -= (int)damageTaken;
            points += livesLeft * 250;
            points /= continuesUsed;
            points *= (1 + Engine.difficulty / 4);
            return Math.Max(points, 0);
        }
    }
}
