/*
 * Empty class with no members.
 */
namespace LevelEngine
{
    public class EnemySpawnFilter
    {
    }
}
