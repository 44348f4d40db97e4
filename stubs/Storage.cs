// Stand-in for Microsoft.Xna.Framework.Storage, which XNA had and MonoGame has not.
// Each container is a real folder: <PLAGUE_SAVE_DIR or the user's data folder/Plague>/<container name>.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public string Folder = Environment.GetEnvironmentVariable("PLAGUE_SAVE_DIR") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Plague");

        public bool IsConnected
        {
            // Always true in this stub, unlike XNA, where a removed device reports false.
            get { return true; }
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            Task<StorageContainer> task = Task.FromResult(new StorageContainer(Path.Combine(Folder, displayName)));
            // This stub runs the callback synchronously before returning, unlike XNA, where
            // opening completes asynchronously.
            if (callback != null)
                callback(task);
            return task;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Folder;

        public StorageContainer(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(Folder, file), mode);
        }

        public Stream OpenFile(string file, FileMode mode, FileAccess access)
        {
            return File.Open(Path.Combine(Folder, file), mode, access);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(Folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(Folder, file));
        }

        public void Dispose()
        {
        }
    }
}
