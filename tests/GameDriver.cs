using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Plague;
using Stubs;
using Xunit;

// MonoGame queues a disposed GraphicsDevice's GL context and deletes it only in the next Game.Run loop
// (GraphicsDevice.DisposeContexts), by when SDL_Quit of its own Game has closed its X display: that segfaults.
// So before each test, forget the contexts of games already disposed.
[assembly: ForgetDisposedGLContexts]

public class ForgetDisposedGLContexts : Xunit.Sdk.BeforeAfterTestAttribute
{
    /// <summary>
    /// The field is private, so it is read by reflection; if it were renamed, GetField would return
    /// null and every test would throw here.
    /// </summary>
    public override void Before(MethodInfo methodUnderTest)
    {
        ((System.Collections.IList)typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice)
            .GetField("_disposeContexts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }
}

/// <summary>
/// Tests that create a Game1 run one after another, never in parallel.
/// </summary>
[CollectionDefinition("Game1", DisableParallelization = true)]
public class Game1Collection
{
}

// One Game1 (window, GraphicsDevice, content) that is not run, for the classes that call the game's parts themselves.
public class GameFixture : IDisposable
{
    public Game1 Game;

    public GameFixture()
    {
        // Each fixture saves into an empty temp folder of its own.
        Environment.SetEnvironmentVariable("PLAGUE_SAVE_DIR", Directory.CreateTempSubdirectory().FullName);
        Game = new Game1();
        // One frame initializes the game and loads its content without entering the run loop.
        Game.RunOneFrame();
    }

    // Tests may draw after the first frame. Closing the display while Mesa's software renderer still draws it can hang
    // the renderer's threads, so Present first: it waits until the frame is drawn.
    public void Dispose()
    {
        Game.GraphicsDevice.Present();
        Game.Dispose();
    }
}

// Plays the real Game1 as Program starts it, with the virtual pads: the step runs once a frame (after Game1.Update)
// and the game exits when it returns true or after MaxFrames.
public class GameDriver : GameComponent
{
    // SDL buttons of the pad stand-in
    public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LB = 9, Up = 11, Down = 12, Left = 13, Right = 14;
    /// <summary>
    /// Covers private and static members, which the tests read and set by name.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    public Game1 Game1;
    public VirtualGamePads Pads;
    public List<Func<int, bool>> Steps = new List<Func<int, bool>>();
    /// <summary>
    /// Frame counts calls since Run; Index is the current step; Begin is the frame on which that
    /// step began.
    /// </summary>
    public int Frame, MaxFrames, Index, Begin;
    Func<int, bool> step;

    public GameDriver(Game1 game, int maxFrames)
        : base(game)
    {
        Game1 = game;
        MaxFrames = maxFrames;
        Pads = new VirtualGamePads(game);
        game.Components.Add(Pads);
        game.Components.Add(this);
    }

    // A new game with a save folder of its own; a save in it leads from the title to the main menu without the intro.
    public static Game1 NewGame(Game1.SaveGame? save = null)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("PLAGUE_SAVE_DIR", folder);
        if (save != null)
        {
            Directory.CreateDirectory(Path.Combine(folder, "Storage"));
            using (Stream stream = File.Create(Path.Combine(folder, "Storage", "SaveData.sav")))
            {
                // save is a nullable struct, so its Value is what gets serialized.
                new XmlSerializer(typeof(Game1.SaveGame)).Serialize(stream, save.Value);
            }
        }
        return new Game1();
    }

    public static T Get<T>(Game1 game, string name)
    {
        // A name that Game1 does not declare makes GetField return null, and the cast call throws.
        return (T)typeof(Game1).GetField(name, Members).GetValue(game);
    }

    public static void Set(Game1 game, string name, object value)
    {
        typeof(Game1).GetField(name, Members).SetValue(game, value);
    }

    public static object Call(Game1 game, string name, params object[] args)
    {
        return typeof(Game1).GetMethod(name, Members).Invoke(game, args);
    }

    public T Get<T>(string name)
    {
        return Get<T>(Game1, name);
    }

    public void Set(string name, object value)
    {
        Set(Game1, name, value);
    }

    public List<Player> Players()
    {
        return Get<List<Player>>("players");
    }

    public Player PlayerOn(int pad)
    {
        return Players().Find(p => p.controllerIndex == pad);
    }

    public void ReleaseAll()
    {
        // Pads 0 to 3, each with every button released.
        for (int p = 0; p < 4; p++)
            Hold(p);
    }

    // Holds only the given buttons of the pad.
    public void Hold(int pad, params int[] buttons)
    {
        // Buttons 0 to 14 cover every constant above, Right (14) included.
        for (int b = 0; b < 15; b++)
            Pads.SetButton(pad, b, Array.IndexOf(buttons, b) >= 0);
    }

    // Presses the button 2 frames out of 'period' (menus react to a press edge; the intro needs 30 quiet frames).
    public void Tap(int pad, int button, int frame, int period = 16)
    {
        // With the default 16: down on frames 0 and 1, up for the next 14.
        Pads.SetButton(pad, button, frame % period < 2);
    }

    // Releases the first pad's other buttons and taps this one.
    public void Pulse(int frame, int button, int period = 8)
    {
        Hold(0);
        Tap(0, button, frame, period);
    }

    // Releases every button, then from the title screen: Start, the intro (A), main menu item 'menuItem' (0 Campaign, 1 Deathmatch), the rules, 'pads' players
    // on the first free characters, the level select cursor on 'level', and the difficulty. True once the game is in 'state' and
    // takes input there (in Game: once the level has loaded).
    public bool ToLevel(int frame, int menuItem, Game1.PvPRules rules, int level, int pads, Game1.GameState state = Game1.GameState.Game)
    {
        ReleaseAll();
        int timer = Get<int>("transitionTimer");
        // A menu target is reached once its transition has settled (-30), no cinematic plays and
        // no difficulty prompt is open.
        if (Game1.State == state && state != Game1.GameState.Game)
            return timer == -30 && Get<Cinematic>("currentCinematic") == null && !Get<bool>("selectDifficulty");
        if (Game1.State != Game1.GameState.Game)
            Game1.SuppressDraw();
        switch (Game1.State)
        {
            case Game1.GameState.Splash:
                Tap(0, Start, frame);
                break;
            case Game1.GameState.MainMenu:
                if (Get<Cinematic>("currentCinematic") != null)
                    Tap(0, A, frame, 40);
                else if (Get<bool>("SelectPvPRules") && timer == 15)
                    Tap(0, Game1.currentPvPRules == rules ? Start : Down, frame);
                else if (timer == -30)
                    Tap(0, Get<int>("btnSelectedIndex") == menuItem ? Start : Down, frame);
                break;
            case Game1.GameState.CharacterSelect:
                int[] chosen = Get<int[]>("charSelected");
                for (int p = 0; p < pads; p++)
                    Tap(p, chosen[p] == -1 ? A : Start, frame + p * 8);
                break;
            case Game1.GameState.LevelSelect:
                if (Get<bool>("selectDifficulty"))
                    Tap(0, Start, frame);
                else if (timer == -30 && Get<Vector2>("btnLvlsOffset").X == 0)
                {
                    if (Get<int>("btnSelectedIndex") != level)
                        Pads.SetButton(0, Right, true);
                    else
                        Tap(0, Start, frame);
                }
                break;
            case Game1.GameState.Game:
                return !Get<bool>("Loading");
        }
        return false;
    }

    // Steps for Run(): taps the button (2 frames down, 6 up) until 'until' holds; once if there is no 'until'.
    public GameDriver Press(int button, Func<bool> until = null, int pad = 0)
    {
        Steps.Add(t =>
        {
            Tap(pad, button, t, 8);
            // A step ends only on the last frame of a period, with the button already up, so the
            // next step starts from a release.
            return t % 8 == 7 && (until == null || until());
        });
        return this;
    }

    // The same with a key of the keyboard, which the game reads for every player.
    public GameDriver PressKey(Keys key, Func<bool> until = null)
    {
        // The keyboard state is a private static list; the key is removed every frame and added
        // back on frames 0 and 1 of each 8.
        List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Steps.Add(t =>
        {
            keys.Remove(key);
            if (t % 8 < 2)
                keys.Add(key);
            return t % 8 == 7 && (until == null || until());
        });
        return this;
    }

    public GameDriver HoldFor(int button, int frames, int pad = 0)
    {
        Steps.Add(t =>
        {
            Pads.SetButton(pad, button, t < frames);
            // Finishes two frames after the release, so the game sees the button go up.
            return t == frames + 2;
        });
        return this;
    }

    public GameDriver Wait(Func<int, bool> until)
    {
        Steps.Add(until);
        return this;
    }

    public GameDriver Do(Action action)
    {
        Steps.Add(t =>
        {
            action();
            // The action runs once, on a single frame.
            return true;
        });
        return this;
    }

    public void Run(Func<int, bool> step)
    {
        this.step = step;
        Game1.Run();
    }

    // Runs the Steps one after another; a step gets the frames since it began and returns true when it is done.
    public void Run()
    {
        Run(frame =>
        {
            if (Index < Steps.Count && Steps[Index](frame - Begin))
            {
                Index++;
                // The next step counts from 0 on the following frame.
                Begin = frame + 1;
            }
            // With no Steps the run ends on its first frame.
            return Index == Steps.Count;
        });
    }

    public override void Update(GameTime gameTime)
    {
        // The loading screen waits until the game counts 60 frames a second, which a busy machine may not reach: so it reads 60.
        if (Get<bool>("Loading"))
            Set("_DisplayFPS", 60f);
        // step gets 0 first; with Frame > MaxFrames the step runs at most MaxFrames + 1 times
        // before the game exits.
        if (step(Frame++) || Frame > MaxFrames)
            Game.Exit();
    }
}
