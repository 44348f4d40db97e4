/*
 * Holds only the portraits enum, which has four character names.
 */
namespace Plague
{
    public class CharSelectButton
    {
        public enum portraits { Beta, Glitch, Ram, Reboot };
    }
}
