using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Plague;
using Stubs;

// Plays the real Game1 as Program starts it, with the virtual pads: Step runs once a frame (after Game1.Update)
// and the game exits when it returns true or after maxFrames.
public class GameDriver : GameComponent
{
    public Game1 Game1;
    public VirtualGamePads Pads;
    public Func<int, bool> Step;
    public int Frame, MaxFrames;

    public GameDriver(Game1 game, int maxFrames)
        : base(game)
    {
        Game1 = game;
        MaxFrames = maxFrames;
        Pads = new VirtualGamePads(game);
        game.Components.Add(Pads);
        game.Components.Add(this);
    }

    public static Game1 NewGame()
    {
        Environment.SetEnvironmentVariable("PLAGUE_SAVE_DIR", Directory.CreateTempSubdirectory().FullName);
        return new Game1();
    }

    // Holds a pad button from frame 'from' for 'frames' frames.
    public void Hold(int pad, int button, int from, int frames = 3)
    {
        Pads.SetButton(pad, button, Frame >= from && Frame < from + frames);
    }

    public T Get<T>(string field)
    {
        return (T)typeof(Game1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Game1);
    }

    public void Set(string field, object value)
    {
        typeof(Game1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Game1, value);
    }

    public void Run(Func<int, bool> step)
    {
        Step = step;
        Game1.Run();
    }

    public override void Update(GameTime gameTime)
    {
        // Loading ends only at 60 frames a second (Game1.4.cs); software rendering here draws about 30, so the counter reads 60.
        if (Get<bool>("Loading"))
            Set("_DisplayFPS", 60f);
        if (Step(Frame++) || Frame > MaxFrames)
            Game.Exit();
    }
}
