/*
 * Holds only two enums: level names ending with Locked, and arena names ending with RandomArena.
 */
namespace Plague
{
    public class LevelSelectButton
    {
        public enum levels { Tutorial, Plateau01, Plateau02, Plateau03, Shore01, Shore02, Shore03, RPGVillage01, RPGVillage02, RPGVillage03, End01, End02, End03, Locked };
        public enum levelsPvP { Arena01, Arena02, Arena03, Arena04, Arena05, Arena06, Arena07, RandomArena };
    }
}
