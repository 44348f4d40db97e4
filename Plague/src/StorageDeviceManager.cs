/*
 * A game component that holds one StorageDevice. PromptForDevice creates it on the first call and
 * leaves it unchanged on later calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Plague
{
    public class StorageDeviceManager : GameComponent
    {
        public StorageDevice Device;

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        public void PromptForDevice()
        {
            if (Device == null)
            {
                Device = new StorageDevice();
            }
        }
    }
}
