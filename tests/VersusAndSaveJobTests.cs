/*
 * End-to-end runs of a deathmatch and of saving, driven frame by frame through GameDriver with
 * virtual gamepads. The deathmatch test is a phase machine: it loads an arena, has pad 0 kill pad
 * 1 until the match is over, then clears the winner screen and goes back through the menus. Both
 * rule sets are played this way, and one line per milestone is recorded in seen. The save test
 * finishes level 0 in one Game1 and starts a second Game1 on the same save folder. It checks that
 * the saved progress is loaded, then deletes the save from Options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LevelEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Plague;
using Xunit;
using Xunit.Abstractions;
using static GameDriver;

// Jobs 10 (Deathmatch) and 11 (Saving) as a player runs them, with the virtual pads.
[Collection("Game1")]
public class VersusAndSaveJobTests
{
    readonly ITestOutputHelper output;

    public VersusAndSaveJobTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    // Pad 0 shoots pad 1's player, who stands in the line of fire with 1 HP and no respawn shield.
    static void Shoot(GameDriver d, int frame)
    {
        // Releasing every button first means each Tap starts from a clean pad state.
        d.ReleaseAll();
        Player shooter = d.PlayerOn(0), victim = d.PlayerOn(1);
        if (shooter == null || victim == null)
            return;
        victim.respawnTimer = 0;
        // Capping HP at 1 and clearing respawnTimer means a single bullet kills, and placing the
        // victim 80 pixels to the right of a shooter facing right at angle 0 puts them in the line
        // of fire.
        victim.HP = Math.Min(victim.HP, 1);
        victim.position = shooter.position + new Vector2(80, 0);
        victim.velocity = Vector2.Zero;
        shooter.rightFacing = true;
        shooter.angle = 0;
        d.Tap(0, X, frame, 6);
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
            // The callback runs every frame and returns true to stop the run.
            d.Run(frame =>
            {
                int pvpTimer = d.Get<int>("PvPTimer");
                switch (phase)
                {
                    case 0:
                    case 4:
                        // Phase 0 loads FirstTo5 and phase 4 loads LMS, each with two players; the
                        // record line captures level, player count and the starting countdown.
                        if (d.ToLevel(frame, 1, phase == 0 ? Game1.PvPRules.FirstTo5 : Game1.PvPRules.LMS, phase == 0 ? 0 : 7, 2))
                        {
                            seen.Add("loaded " + Engine.CurrentLevel + " players " + d.Players().Count + " countdown " + pvpTimer);
                            phase++;
                        }
                        break;
                    case 1:
                    case 5:
                        // Shooting waits for PvPTimer to count down to 0.
                        if (pvpTimer > 0)
                            break;
                        Shoot(d, frame);
                        if (d.Get<bool>("gameOver"))
                        {
                            seen.Add("over " + game.currentPvPRules + " players " + d.Players().Count + " kills " + Engine.PvPCharsKills[d.PlayerOn(0).name]);
                            phase++;
                        }
                        break;
                    case 2:
                    case 6:
                        // The winner screen takes Start after 120 frames and goes to the character select (LoadContent zeroes gameOverTimer)
                        d.ReleaseAll();
                        if (game.State == Game1.GameState.CharacterSelect)
                            phase++;
                        else if (d.Get<int>("gameOverTimer") == 120)
                        {
                            // In the second round the run stops on the winner screen without
                            // pressing Start, so the game stays in Game with gameOver set.
                            if (phase == 6)
                                return true;
                            d.Tap(0, Start, frame);
                        }
                        break;
                    case 3:
                        // Both players leave the character select; with nobody left it returns to the main menu
                        d.ReleaseAll();
                        // Both pads press B, so both players leave the character select and it
                        // falls back to the main menu.
                        d.Tap(0, B, frame);
                        d.Tap(1, B, frame);
                        if (game.State == Game1.GameState.MainMenu)
                            phase++;
                        break;
                }
                return false;
            });
            output.WriteLine(string.Join("; ", seen));
            // Only the first two records are compared exactly; the LMS record is checked by
            // prefix.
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
        // The save file path comes from the PLAGUE_SAVE_DIR environment variable.
        string file = Path.Combine(Environment.GetEnvironmentVariable("PLAGUE_SAVE_DIR"), "Storage", "SaveData.sav");
        Guide.IsTrialMode = false;
        Engine.levelsUnlocked = 0;
        // Trial mode is off for this test so that saving happens; the finally block switches it
        // back on.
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
                        playing = d.ToLevel(frame, 0, Game1.PvPRules.LMS, 0, 1);
                        return false;
                    }
                    d.ReleaseAll();
                    if (Engine.CurrentLevel == 1)
                        return true;
                    // The player reaches the exit; any dialog on the way is clicked through
                    // (level 0 makes its exit only once its boss is beaten: the test puts one there)
                    List<Wall> walls = d.Get<List<Wall>>("wallList");
                    // Level 0 has an exit only after its boss is beaten, so the test adds one if
                    // none exists and moves every exit onto the player's rectangle.
                    if (!walls.Exists(w => w is ExitLevel))
                        walls.Add(new ExitLevel(null, Vector2.Zero));
                    foreach (Wall w in walls)
                        if (w is ExitLevel)
                            w.rect = d.Players()[0].rect;
                    // A pause dialog is clicked through with A, and the stat screen with Start;
                    // passing the stat screen loads level 1.
                    if (Engine.paused || d.Get<bool>("statScreen"))
                        d.Tap(0, d.Get<bool>("statScreen") ? Start : A, frame);
                    return false;
                });
                Assert.Equal(1, Engine.CurrentLevel);
                Assert.Contains("<levelsUnlocked>1</levelsUnlocked>", File.ReadAllText(file));
            }

            // Clearing the static counter means the 1 seen at the menu can only come from loading
            // the file.
            Engine.levelsUnlocked = 0;
            // Before(null) is called by hand so that a second Game1 can be created in the same
            // test.
            new ForgetDisposedGLContexts().Before(null);
            game = new Game1();
            using (game)
            {
                GameDriver d = new GameDriver(game, 1500);
                bool introSeen = false;
                int unlockedAtMenu = -1;
                // Options: down to "Delete Save Data", Enter, Right for "Yes", Enter
                d.Wait(t =>
                    {
                        // introSeen records whether a cinematic played at any point before the
                        // main menu; the test expects none.
                        introSeen |= d.Get<Cinematic>("currentCinematic") != null;
                        return d.ToLevel(t, 0, Game1.PvPRules.LMS, 0, 1, Game1.GameState.MainMenu);
                    })
                    .Do(() => unlockedAtMenu = Engine.levelsUnlocked)
                    .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                    .Press(Start, () => game.State == Game1.GameState.Help)
                    .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                    .Press(Start, () => d.Get<bool>("confirmDelete"))
                    .Press(Right, () => d.Get<bool>("confirmDelete2"))
                    .Press(Start, () => !File.Exists(file));
                // Run plays the queued Wait, Do and Press steps in order. The last Press waits
                // until the save file is gone, and levelsUnlocked must then be back to 0.
                d.Run();
                Assert.False(introSeen);
                Assert.Equal(1, unlockedAtMenu);
                Assert.False(File.Exists(file));
                Assert.Equal(0, Engine.levelsUnlocked);
            }
        }
        finally
        {
            // Trial mode is restored even if an assertion fails, because other tests expect it on.
            Guide.IsTrialMode = true;
        }
    }
}
