using System;
using System.Collections.Generic;
using System.IO;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// Needs a GraphicsDevice (Dialog, textures): run under xvfb-run.
[Collection("Game1")]
public class LevelEngineCoreTests : IDisposable
{
    Game game = new Game();
    GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.05));

    public LevelEngineCoreTests()
    {
        ((IGraphicsDeviceManager)new GraphicsDeviceManager(game)).CreateDevice();
    }

    public void Dispose()
    {
        Engine.paused = false;
        game.Dispose();
    }

    [Fact]
    public void AnimatedSpritePlaysItsStripOverTime()
    {
        AnimatedSprite luis = new AnimatedSprite(null);
        luis.Position = new Vector2(20736, 2240);
        luis.OriginOffset = new Vector2(64, 192);
        luis.Scale = 0.75f;
        luis.Animations.Add("walk", new FrameAnimation(8, 128, 192, -3, 192));
        luis.Animations["walk"].FramesPerSecond = 8f;
        luis.currentAnimation = "walk";

        luis.Update(frame);
        luis.Update(frame);
        Assert.Equal(0, luis.CurrentAnimation.CurrentFrame);
        luis.Update(frame);
        Assert.Equal(1, luis.CurrentAnimation.CurrentFrame);
        Assert.Equal(new Rectangle(125, 192, 128, 192), luis.CurrentAnimation.CurrentRect);
        // Position is the feet: the frame is drawn up and left of it by the scaled origin.
        Assert.Equal(new Rectangle(20688, 2096, 96, 144), luis.Bounds);

        luis.IsAnimating = false;
        luis.Update(frame);
        luis.Update(frame);
        Assert.Equal(1, luis.CurrentAnimation.CurrentFrame);
    }

    [Fact]
    public void FrameAnimationClampsLoopsBothWaysAndFreezes()
    {
        FrameAnimation anim = new FrameAnimation(7, 258, 243, 0, 0);
        anim.CurrentFrame = 7;
        Assert.Equal(6, anim.CurrentFrame);
        anim.CurrentFrame = -1;
        Assert.Equal(0, anim.CurrentFrame);

        anim.FramesPerSecond = 20f;
        anim.playForward = false;
        anim.Update(frame);
        Assert.Equal(6, anim.CurrentFrame);
        anim.playForward = true;
        anim.Update(frame);
        Assert.Equal(0, anim.CurrentFrame);

        anim.FramesPerSecond = 0;
        for (int i = 0; i < 100; i++)
            anim.Update(frame);
        Assert.Equal(0, anim.CurrentFrame);

        anim.FramesPerSecond = 20f;
        anim.playAnimation = false;
        anim.Update(frame);
        Assert.Equal(0, anim.CurrentFrame);
    }

    [Fact]
    public void DecorSpriteWithoutAnimationsUsesItsWholeTexture()
    {
        AnimatedSprite tower = new AnimatedSprite(new Texture2D(game.GraphicsDevice, 128, 64));
        tower.OriginOffset = new Vector2(64, 64);
        tower.Position = new Vector2(640, 640);
        tower.Update(frame);
        Assert.Null(tower.CurrentAnimation);
        Assert.Equal(new Rectangle(576, 576, 128, 64), tower.Bounds);
        Assert.Equal(new Vector2(640, 608), tower.Center);
    }

    static string WriteLayer(string text)
    {
        string path = "Content/Levels/CoreTests/" + Guid.NewGuid() + ".lyr";
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Content/Levels/CoreTests"));
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, path), text);
        return path;
    }

    [Fact]
    public void LevelLayerIsReadFromItsFile()
    {
        TileSheetLayer layer = TileSheetLayer.FromFile(null, WriteLayer("none\n-1 0 5\n-2  -9\n\n3 -494 -1\n"));

        Assert.Null(layer.texture);
        Assert.Equal(3, layer.Width);
        Assert.Equal(4, layer.Height);
        Assert.Equal(new[,] { { -1, 0, 5 }, { -2, -9, -1 }, { -1, -1, -1 }, { 3, -494, -1 } }, layer.map);
    }

    [Fact]
    public void LayerDrawsOnlyTilesOnScreenAndSkipsMarkers()
    {
        TileSheetLayer layer = TileSheetLayer.FromFile(null, WriteLayer("none\n0 1 2 3\n-2 1 -1 3\n0 1 2 3\n"));
        layer.texture = new Texture2D(game.GraphicsDevice, 128, 128);
        SpriteBatch spriteBatch = new SpriteBatch(game.GraphicsDevice);

        spriteBatch.Begin();
        layer.Draw(spriteBatch, new Camera(), new Rectangle(0, 0, 4 * 64, 3 * 64));
        Assert.Equal(10, layer.tempTileCount);
        layer.Draw(spriteBatch, new Camera(), new Rectangle(70, -500, 60, 600));
        Assert.Equal(3, layer.tempTileCount);
        layer.Draw(spriteBatch, new Camera(), new Rectangle(-9000, 9000, 100, 100));
        Assert.Equal(0, layer.tempTileCount);
        spriteBatch.End();
    }

    // A Script .xnb as the content pipeline writes it, read back through the four readers.
    string WriteScriptXnb()
    {
        MemoryStream body = new MemoryStream();
        BinaryWriter w = new BinaryWriter(body);
        string[] readers = { "LevelEngine.ScriptReader, LevelEngine", "LevelEngine.ConversationReader, LevelEngine",
            "LevelEngine.ConversationHandlerReader, LevelEngine", "LevelEngine.ConversationHandlerActionReader, LevelEngine",
            "Microsoft.Xna.Framework.Content.ArrayReader`1[[System.Object, System.Private.CoreLib]]", "Microsoft.Xna.Framework.Content.StringReader" };
        w.Write7BitEncodedInt(readers.Length);
        foreach (string reader in readers)
        {
            w.Write(reader);
            w.Write(0);
        }
        w.Write7BitEncodedInt(0);
        w.Write7BitEncodedInt(1);
        w.Write(2);
        Action<string, string, string, string, string, string> conversation = (name, line, cast, side, action, param) =>
        {
            w.Write7BitEncodedInt(2);
            w.Write(name);
            w.Write(line);
            w.Write(1);
            w.Write7BitEncodedInt(3);
            w.Write(cast);
            w.Write(line);
            w.Write(side);
            w.Write(1);
            w.Write7BitEncodedInt(4);
            w.Write(action);
            if (param == null)
                w.Write7BitEncodedInt(0);
            else
            {
                w.Write7BitEncodedInt(5);
                w.Write(1);
                w.Write7BitEncodedInt(6);
                w.Write(param);
            }
        };
        conversation("StartScene", "We have to stop the plague.", "Beta", "Left", "StartConversation", "Next");
        conversation("Next", "You are too late.", "Rat", "Right", "EndConversation", null);
        w.Flush();

        string folder = Directory.CreateTempSubdirectory().FullName;
        using (BinaryWriter file = new BinaryWriter(File.Create(Path.Combine(folder, "intro.xnb"))))
        {
            file.Write("XNBd"u8.ToArray());
            file.Write((byte)5);
            file.Write((byte)0);
            file.Write((int)body.Length + 10);
            file.Write(body.ToArray());
        }
        return folder;
    }

    [Fact]
    public void ConversationIsReadAndRunToItsEnd()
    {
        Script script = new ContentManager(game.Services, WriteScriptXnb()).Load<Script>("intro");
        Dialog dialog = new Dialog(game, game.Content, false);
        DialogScene scene = new DialogScene(dialog, script, Vector2.Zero);
        List<Player> players = new List<Player> { new Player(null, 200, 0, Player.character.Beta) };

        scene.Update(players);
        Assert.True(Engine.paused && dialog.Enabled && players[0].Talking);
        Assert.Equal("We have to stop the plague.", dialog.Conversation.Text);
        Assert.Equal("Beta", dialog.Conversation.Handlers[0].CharacterName);
        Assert.Equal("Left", dialog.Conversation.Handlers[0].SpritePosition);

        // What Dialog does when A / Enter is pressed.
        dialog.Conversation.Handlers[dialog.currentHandler].Invoke(dialog.dialogScene);
        Assert.Equal("Next", dialog.Conversation.Name);
        Assert.Equal("Right", dialog.Conversation.Handlers[0].SpritePosition);
        Assert.False(scene.sceneFinished);

        dialog.Conversation.Handlers[dialog.currentHandler].Invoke(dialog.dialogScene);
        Assert.True(scene.sceneFinished);
        Assert.False(Engine.paused || dialog.Enabled || players[0].Talking);
    }

    [Fact]
    public void ScreenLockTrapsTheCameraWakesItsPortalsAndLetsGoWhenTheyAreBeaten()
    {
        Engine.ScreenRect = new Rectangle(4000, 0, 2000, 1400);
        List<SpawnPoint> group = new List<SpawnPoint> { new SpawnPoint(new Vector2(5200, 1000), null) };
        group[0].Add(new Armadillo(null, 0, 0));
        ScreenLock screenLock = new ScreenLock(new Rectangle(5000, 0, 0, 1408), new Rectangle(5000, 0, 0, 1408), group, 0.65f, 0.65f);
        group.Clear();
        SpawnPoint portal = screenLock.linkedSpawnPoints[0];
        Camera camera = new Camera();
        float maxZoom = camera.maxZoom;
        Player player = new Player(null, 4000, 1000, Player.character.Beta);
        List<Player> players = new List<Player> { player };

        screenLock.Update(camera, players);
        Assert.False(screenLock.screenLocked || portal.Activated);

        player.position.X = 4950;
        player.rect.X = 4950;
        screenLock.Update(camera, players);
        Assert.True(screenLock.screenLocked && !screenLock.prevScreenLocked && portal.Activated);
        Assert.Same(screenLock, camera.screenLock);
        Assert.Equal(0.65f, camera.maxZoom);

        player.position.X = 8000;
        player.rect.X = 8000;
        List<Enemy> enemies = new List<Enemy>();
        for (int i = 0; i < 300; i++)
        {
            camera.Update(players, new Vector2(640, 360), Vector2.One, 20000, 2000);
            screenLock.Update(camera, players);
            portal.Update(players, enemies, frame);
        }
        Assert.Equal(5000f, camera.Position.X, 1f);
        Assert.Single(enemies);
        Assert.True(screenLock.screenLocked && screenLock.prevScreenLocked);

        enemies[0].alive = false;
        for (int i = 0; i < 300 && !portal.allEnemiesDefeated; i++)
            portal.Update(players, enemies, frame);
        screenLock.Update(camera, players);
        Assert.False(screenLock.screenLocked);
        Assert.Null(camera.screenLock);
        Assert.Equal(maxZoom, camera.maxZoom);

        player.position.X = player.rect.X = 4950;
        screenLock.Update(camera, players);
        Assert.False(screenLock.screenLocked);
    }

    [Fact]
    public void BossLockWakesTheBossStartsItsIntroAndOpensWhenItDies()
    {
        Script script = new Script(new[] { new Conversation("StartScene", "Who dares?", new[] {
            new ConversationHandler("Scorpid", "", "Right", new[] { new ConversationHandlerAction("EndConversation", null) }) }) });
        Dialog dialog = new Dialog(game, game.Content, false);
        Camera camera = new Camera();
        BossScorpion boss = new BossScorpion(null, null, null, new Vector2(10914, 1374), camera, 500);
        ScreenLock screenLock = new ScreenLock(new Rectangle(10624, 1216, 0, 0), new Rectangle(10112, 128, 0, 1472), boss,
            new DialogScene(dialog, script, Vector2.Zero), 0.575f, 0.575f);
        List<Player> players = new List<Player> { new Player(null, 10600, 1200, Player.character.Beta) };

        screenLock.Update(camera, players);
        Assert.True(boss.active && screenLock.screenLocked && Engine.paused);
        Assert.Equal("Who dares?", dialog.Conversation.Text);
        Assert.NotNull(boss.healthBar);

        dialog.Conversation.Handlers[0].Invoke(dialog.dialogScene);
        screenLock.Update(camera, players);
        Assert.True(screenLock.screenLocked && !Engine.paused);

        boss.alive = false;
        screenLock.Update(camera, players);
        Assert.False(screenLock.screenLocked);
        Assert.Null(camera.screenLock);
    }
}
