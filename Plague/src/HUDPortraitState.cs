/*
 * Holds only the portrait enum, which has the same four names.
 */
namespace Plague
{
    public class HUDPortraitState
    {
        public enum portrait { Beta, Glitch, Ram, Reboot };
    }
}
