/*
 * Tests the level engine's parts one at a time on GameFixture's shared Game1, which is never run:
 * sprite and frame animation timing, the box blur, reading and drawing tile layers, and loading a
 * dialogue script from a hand-built .xnb and stepping through it to its end. Every Update gets the
 * same 50 ms step, so each animation result comes from a whole number of these steps.
 */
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
public class LevelEngineCoreTests : IClassFixture<GameFixture>, IDisposable
{
    Game game;
    /// <summary>
    /// At 8 frames a second a frame lasts 0.125 s, so three of these 0.05 s steps are needed to
    /// pass it; at 20 frames a second each step is exactly one frame.
    /// </summary>
    GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.05));

    public LevelEngineCoreTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    public void Dispose()
    {
        // Engine.paused is static and the dialogue test sets it, so it is cleared after every test
        // and the next test starts unpaused.
        Engine.paused = false;
    }

    [Fact]
    public void AnimatedSpritePlaysItsStripOverTime()
    {
        AnimatedSprite luis = new AnimatedSprite(null);
        luis.Position = new Vector2(20736, 2240);
        luis.OriginOffset = new Vector2(64, 192);
        luis.Scale = 0.75f;
        // Eight 128x192 frames; frame n starts at x = -3 + 128n on the row at y 192, so frame 1 is
        // at 125, 192.
        luis.Animations.Add("walk", new FrameAnimation(8, 128, 192, -3, 192));
        luis.Animations["walk"].FramesPerSecond = 8f;
        luis.currentAnimation = "walk";

        luis.Update(frame);
        luis.Update(frame);
        Assert.Equal(0, luis.CurrentAnimation.CurrentFrame);
        luis.Update(frame);
        Assert.Equal(1, luis.CurrentAnimation.CurrentFrame);
        // For the Bounds below, scale 0.75 makes the frame 96x144 and the origin 48,144: 20736 -
        // 48 = 20688 and 2240 - 144 = 2096.
        Assert.Equal(new Rectangle(125, 192, 128, 192), luis.CurrentAnimation.CurrentRect);
        // Position is the feet: the frame is drawn up and left of it by the scaled origin.
        Assert.Equal(new Rectangle(20688, 2096, 96, 144), luis.Bounds);

        // Two more steps would reach 0.25 s and frame 2, but with animation stopped the frame
        // stays at 1.
        luis.IsAnimating = false;
        luis.Update(frame);
        luis.Update(frame);
        Assert.Equal(1, luis.CurrentAnimation.CurrentFrame);
    }

    [Fact]
    public void FrameAnimationClampsLoopsBothWaysAndFreezes()
    {
        FrameAnimation anim = new FrameAnimation(7, 258, 243, 0, 0);
        // The setter clamps to 0..6 for 7 frames: 7 reads back as 6, and -1 reads back as 0.
        anim.CurrentFrame = 7;
        Assert.Equal(6, anim.CurrentFrame);
        anim.CurrentFrame = -1;
        Assert.Equal(0, anim.CurrentFrame);

        anim.FramesPerSecond = 20f;
        // Each step is one frame here: playing backwards from 0 wraps to 6, and playing forwards
        // from 6 wraps to 0.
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
        // With no animations, Bounds is the whole 128x64 texture placed at Position minus
        // OriginOffset, which gives 576 both ways; Center is the middle of those bounds, at 576 +
        // 64 and 576 + 32.
        tower.Update(frame);
        Assert.Null(tower.CurrentAnimation);
        Assert.Equal(new Rectangle(576, 576, 128, 64), tower.Bounds);
        Assert.Equal(new Vector2(640, 608), tower.Center);
    }

    static string WriteLayer(string text)
    {
        // A GUID name gives each test its own file under the build output's Content folder.
        string path = "Content/Levels/CoreTests/" + Guid.NewGuid() + ".lyr";
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Content/Levels/CoreTests"));
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, path), text);
        return path;
    }

    [Fact]
    public void BoxBlurAveragesTheBoxAroundEachPixel()
    {
        float[,] values = new float[8, 8];
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                values[x, y] = 60;
        // A constant field must come back unchanged at the edges too, so border pixels are not
        // averaged with zeros from outside the grid.
        float[,] blurred = BoxBlur.Blur(values, 8, 8, 4, 4);
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                Assert.Equal(60, blurred[x, y], 3);
    }

    [Fact]
    public void LevelLayerIsReadFromItsFile()
    {
        // The first line, none, leaves the texture null, and every later line is a row. Short rows
        // are padded with -1, the blank line becomes a row of -1 and the double space adds no
        // entry, which gives 4 rows of 3 indexed [row, column].
        TileSheetLayer layer = TileSheetLayer.FromFile(null, WriteLayer("none\n-1 0 5\n-2  -9\n\n3 -494 -1\n"));

        Assert.Null(layer.texture);
        Assert.Equal(3, layer.Width);
        Assert.Equal(4, layer.Height);
        Assert.Equal(new[,] { { -1, 0, 5 }, { -2, -9, -1 }, { -1, -1, -1 }, { 3, -494, -1 } }, layer.map);
    }

    [Fact]
    public void LayerDrawsOnlyTilesOnScreenAndSkipsMarkers()
    {
        // tempTileCount is the number of tiles drawn by the last Draw. The whole 4x3 map of
        // 64-pixel tiles gives 10, because the -2 and -1 cells are skipped; a view far from the
        // map gives 0.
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
        // The XNB body holds the type readers' count and names, each with version 0, then no
        // shared resources, then the primary object. Each object is preceded by its reader's
        // 1-based place in that list (1 Script to 6 string), and 0 means null.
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
        // Each plain int written here comes before the items it precedes: 2 before the two
        // conversations, and below it 1 before one handler, one action and one parameter.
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
            // The 10-byte header is 4 magic and platform bytes, format version 5, no flags so the
            // body is uncompressed, and a file size that counts the header, hence body length +
            // 10.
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

        // The first update starts StartScene: it pauses the engine, opens the dialog and marks the
        // player as talking.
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
}
