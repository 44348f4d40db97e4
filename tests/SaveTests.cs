using System.IO;
using System.Reflection;
using LevelEngine;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Plague;
using Xunit;

[Collection("Game1")]
public class SaveTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    static StorageDevice Device(Game1 game)
    {
        StorageDeviceManager manager = (StorageDeviceManager)typeof(Game1).GetField("deviceManager", Private).GetValue(game);
        manager.PromptForDevice();
        manager.Device.Folder = Directory.CreateTempSubdirectory().FullName;
        return manager.Device;
    }

    static void Call(Game1 game, string method, StorageDevice device)
    {
        typeof(Game1).GetMethod(method, Private).Invoke(game, new object[] { device });
    }

    static FieldInfo Potpourri = typeof(Game1).GetField("potpourriUnlocked", Private);

    [Fact]
    public void ProgressIsSavedLoadedAndDeleted()
    {
        using (Game1 game = new Game1())
        {
            StorageDevice device = Device(game);
            string file = Path.Combine(device.Folder, "Storage", "SaveData.sav");
            Guide.IsTrialMode = false;
            try
            {
                Engine.levelsUnlocked = 7;
                Engine.highScores[3] = 4200;
                Potpourri.SetValue(game, true);
                Call(game, "SaveData", device);
                Assert.True(File.Exists(file));

                Engine.levelsUnlocked = 0;
                Engine.highScores = new int[16];
                Potpourri.SetValue(game, false);
                Call(game, "LoadSavedGame", device);
                Assert.Equal(7, Engine.levelsUnlocked);
                Assert.Equal(4200, Engine.highScores[3]);
                Assert.True((bool)Potpourri.GetValue(game));

                Call(game, "DeleteSaveData", device);
                Assert.False(File.Exists(file));
                Assert.Equal(0, Engine.levelsUnlocked);
                Assert.Equal(0, Engine.highScores[3]);
                Assert.False((bool)Potpourri.GetValue(game));
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }
    }

    [Fact]
    public void TrialWritesNoSaveAndPlaysTheIntro()
    {
        using (Game1 game = new Game1())
        {
            StorageDevice device = Device(game);
            Guide.IsTrialMode = true;
            Engine.levelsUnlocked = 7;
            Call(game, "SaveData", device);
            Assert.False(Directory.Exists(Path.Combine(device.Folder, "Storage")));

            Call(game, "LoadSavedGame", device);
            Assert.False(File.Exists(Path.Combine(device.Folder, "Storage", "SaveData.sav")));
            Assert.False((bool)typeof(Game1).GetField("saveGameFound", Private).GetValue(game));
            Engine.levelsUnlocked = 0;
        }
    }
}
