using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Plague;
using Xunit;
using Xunit.Abstractions;

// Jobs 10 (Deathmatch) and 11 (Saving) as a player runs them, with the virtual pads.
[Collection("Game1")]
public class VersusAndSaveJobTests
{
    readonly ITestOutputHelper output;

    public VersusAndSaveJobTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    // Taps a button once every 'period' frames (menus react to a press edge; the intro needs 30 quiet frames).
    static void Tap(GameDriver d, int pad, int button, int frame, int period = 16)
    {
        d.Pads.SetButton(pad, button, frame % period < 2);
    }

    static void ReleaseAll(GameDriver d)
    {
        for (int p = 0; p < 4; p++)
            for (int b = 0; b < 15; b++)
                d.Pads.SetButton(p, b, false);
    }

    // Title -> intro -> main menu item (0 Campaign, 1 Deathmatch) -> rules -> 'pads' players pick -> level; true once it is loaded.
    public static bool ToLevel(GameDriver d, int frame, int menuItem, Game1.PvPRules rules, int level, int pads)
    {
        Game1 game = d.Game1;
        ReleaseAll(d);
        int timer = d.Get<int>("transitionTimer");
        if (game.State != Game1.GameState.Game)
            game.SuppressDraw();
        switch (game.State)
        {
            case Game1.GameState.Splash:
                Tap(d, 0, 6, frame);
                break;
            case Game1.GameState.MainMenu:
                if (d.Get<Cinematic>("currentCinematic") != null)
                    Tap(d, 0, 0, frame, 40);
                else if (d.Get<bool>("SelectPvPRules") && timer == 15)
                    Tap(d, 0, game.currentPvPRules == rules ? 6 : 12, frame);
                else if (timer == -30)
                    Tap(d, 0, d.Get<int>("btnSelectedIndex") == menuItem ? 6 : 12, frame);
                break;
            case Game1.GameState.CharacterSelect:
                int[] chosen = d.Get<int[]>("charSelected");
                for (int p = 0; p < pads; p++)
                    Tap(d, p, chosen[p] == -1 ? 0 : 6, frame + p * 8);
                break;
            case Game1.GameState.LevelSelect:
                if (d.Get<bool>("selectDifficulty"))
                    Tap(d, 0, 6, frame);
                else if (timer == -30 && d.Get<Vector2>("btnLvlsOffset").X == 0)
                {
                    if (d.Get<int>("btnSelectedIndex") != level)
                        d.Pads.SetButton(0, 14, true);
                    else
                        Tap(d, 0, 6, frame);
                }
                break;
            case Game1.GameState.Game:
                return !d.Get<bool>("Loading");
        }
        return false;
    }

    static List<Player> Players(Game1 game)
    {
        return (List<Player>)typeof(Game1).GetField("players", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
    }

    static Player PlayerOn(Game1 game, int pad)
    {
        return Players(game).Find(p => p.controllerIndex == pad);
    }

    // Pad 0 shoots pad 1's player, who stands in the line of fire with 1 HP and no respawn shield.
    static void Shoot(GameDriver d, int frame)
    {
        ReleaseAll(d);
        Player shooter = PlayerOn(d.Game1, 0), victim = PlayerOn(d.Game1, 1);
        if (shooter == null || victim == null)
            return;
        victim.respawnTimer = 0;
        victim.HP = Math.Min(victim.HP, 1);
        victim.position = shooter.position + new Vector2(80, 0);
        victim.velocity = Vector2.Zero;
        shooter.rightFacing = true;
        shooter.angle = 0;
        Tap(d, 0, 2, frame, 6);
    }

    [Fact]
    public void DeathmatchFirstTo5InArenaOneThenLastManStandingInTheRandomArena()
    {
        Game1 game = GameDriver.NewGame();
        using (game)
        {
            GameDriver d = new GameDriver(game, 6000);
            List<string> seen = new List<string>();
            int phase = 0;
            d.Run(frame =>
            {
                int pvpTimer = d.Get<int>("PvPTimer");
                switch (phase)
                {
                    case 0:
                    case 4:
                        if (ToLevel(d, frame, 1, phase == 0 ? Game1.PvPRules.FirstTo5 : Game1.PvPRules.LMS, phase == 0 ? 0 : 7, 2))
                        {
                            seen.Add("loaded " + Engine.CurrentLevel + " players " + Players(game).Count + " countdown " + pvpTimer);
                            phase++;
                        }
                        break;
                    case 1:
                    case 5:
                        if (pvpTimer > 0)
                            break;
                        Shoot(d, frame);
                        if (d.Get<bool>("gameOver"))
                        {
                            seen.Add("over " + game.currentPvPRules + " players " + Players(game).Count + " kills " + Engine.PvPCharsKills[PlayerOn(game, 0).name]);
                            phase++;
                        }
                        break;
                    case 2:
                    case 6:
                        // The winner screen takes Start after 120 frames and goes to the character select (LoadContent zeroes gameOverTimer)
                        ReleaseAll(d);
                        if (game.State == Game1.GameState.CharacterSelect)
                            phase++;
                        else if (d.Get<int>("gameOverTimer") == 120)
                        {
                            if (phase == 6)
                                return true;
                            Tap(d, 0, 6, frame);
                        }
                        break;
                    case 3:
                        // Both players leave the character select; with nobody left it returns to the main menu
                        ReleaseAll(d);
                        Tap(d, 0, 1, frame);
                        Tap(d, 1, 1, frame);
                        if (game.State == Game1.GameState.MainMenu)
                            phase++;
                        break;
                }
                return false;
            });
            output.WriteLine(string.Join("; ", seen));
            Assert.Equal(new[] { "loaded 0 players 2 countdown 240", "over FirstTo5 players 2 kills 5" }, seen.GetRange(0, Math.Min(2, seen.Count)));
            Assert.Equal(4, seen.Count);
            Assert.StartsWith("over LMS players 1 kills 4", seen[3]);
            Assert.Equal(Game1.GameState.Game, game.State);
            Assert.True(d.Get<bool>("gameOver"));
        }
    }

    // Progress is saved at the stat screen (not while a trial), loaded on the title screen, and deleted from Options.
    [Fact]
    public void ProgressSavedAtTheStatScreenIsLoadedAtStartAndDeletedFromOptions()
    {
        Game1 game = GameDriver.NewGame();
        string file = Path.Combine(Environment.GetEnvironmentVariable("PLAGUE_SAVE_DIR"), "Storage", "SaveData.sav");
        Guide.IsTrialMode = false;
        try
        {
            using (game)
            {
                GameDriver d = new GameDriver(game, 3000);
                    bool playing = false;
                d.Run(frame =>
                {
                    if (!playing)
                    {
                        playing = ToLevel(d, frame, 0, Game1.PvPRules.LMS, 0, 1);
                        return false;
                    }
                    ReleaseAll(d);
                    if (Engine.CurrentLevel == 1)
                        return true;
                    // The player reaches the exit; any dialog on the way is clicked through
                    // (level 0 makes its exit only once its boss is beaten: the test puts one there)
                    List<Wall> walls = (List<Wall>)typeof(Game1).GetField("wallList", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                    if (!walls.Exists(w => w is ExitLevel))
                        walls.Add(new ExitLevel(null, Vector2.Zero));
                    foreach (Wall w in walls)
                        if (w is ExitLevel)
                            w.rect = Players(game)[0].rect;
                    if (Engine.paused || d.Get<bool>("statScreen"))
                        Tap(d, 0, d.Get<bool>("statScreen") ? 6 : 0, frame);
                    return false;
                });
                Assert.Equal(1, Engine.CurrentLevel);
                Assert.Contains("<levelsUnlocked>1</levelsUnlocked>", File.ReadAllText(file));
            }

            Engine.levelsUnlocked = 0;
            new ForgetDisposedGLContexts().Before(null);
            game = new Game1();
            using (game)
            {
                GameDriver d = new GameDriver(game, 1500);
                bool introSeen = false, deleted = false;
                int unlockedAtMenu = -1;
                d.Run(frame =>
                {
                    ReleaseAll(d);
                    game.SuppressDraw();
                    if (game.State == Game1.GameState.Splash)
                        Tap(d, 0, 6, frame);
                    else if (game.State == Game1.GameState.MainMenu)
                    {
                        introSeen |= d.Get<Cinematic>("currentCinematic") != null;
                        if (unlockedAtMenu == -1)
                            unlockedAtMenu = Engine.levelsUnlocked;
                        if (d.Get<int>("transitionTimer") == -30)
                            Tap(d, 0, d.Get<int>("btnSelectedIndex") == 2 ? 6 : 12, frame);
                    }
                    else if (game.State == Game1.GameState.Help)
                    {
                        // Options: down to "Delete Save Data", Enter, Right for "Yes", Enter
                        if (d.Get<int>("btnSelectedIndex") != 2)
                            Tap(d, 0, 12, frame);
                        else if (d.Get<bool>("confirmDelete") && !d.Get<bool>("confirmDelete2"))
                            Tap(d, 0, 14, frame);
                        else
                            Tap(d, 0, 6, frame);
                        deleted = !File.Exists(file);
                    }
                    return deleted;
                });
                Assert.False(introSeen);
                Assert.Equal(1, unlockedAtMenu);
                Assert.True(deleted);
                Assert.Equal(0, Engine.levelsUnlocked);
            }
        }
        finally
        {
            Guide.IsTrialMode = true;
        }
    }
}
