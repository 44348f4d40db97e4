/*
 * Checks that a trial game never writes save data. The test points the storage device at a fresh
 * temporary folder and switches trial mode on with 7 levels unlocked. It then calls Game1's
 * private SaveData and LoadSavedGame through reflection, and checks that no Storage folder or save
 * file appears and that no save is reported as found.
 */
using System.IO;
using LevelEngine;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Plague;
using Xunit;
using static GameDriver;

[Collection("Game1")]
public class SaveTests : IClassFixture<GameFixture>
{
    Game1 game;

    public SaveTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    [Fact]
    public void TrialWritesNoSaveEvenWhenLoadingFindsNone()
    {
        StorageDeviceManager manager = Get<StorageDeviceManager>(game, "deviceManager");
        // Prompting first gives the manager a device whose Folder the test can redirect to an
        // empty temporary directory.
        manager.PromptForDevice();
        StorageDevice device = manager.Device;
        device.Folder = Directory.CreateTempSubdirectory().FullName;
        Guide.IsTrialMode = true;
        Engine.levelsUnlocked = 7;
        // Even with progress to save, a trial must not create the Storage folder at all.
        Call(game, "SaveData", device);
        Assert.False(Directory.Exists(Path.Combine(device.Folder, "Storage")));

        // Loading when no save exists must not create one either, and saveGameFound must stay
        // false.
        Call(game, "LoadSavedGame", device);
        Assert.False(File.Exists(Path.Combine(device.Folder, "Storage", "SaveData.sav")));
        Assert.False(Get<bool>(game, "saveGameFound"));
        // levelsUnlocked is static, so it is reset here to keep it from leaking into other tests.
        Engine.levelsUnlocked = 0;
    }
}
