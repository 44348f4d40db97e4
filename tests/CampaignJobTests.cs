using System.Collections.Generic;
using System.Reflection;
using LevelEngine;
using Plague;
using Xunit;
using static GameDriver;

// Jobs 6, 7, 9 and 12 of issue 10, played on pad 1 (and pad 2 for joining).
[Collection("Game1")]
public class CampaignJobTests
{
    // A new game with a save that has every level unlocked but the last (so the intro does not play)
    static Game1 NewGame()
    {
        // With 12 levels unlocked the last level can be loaded; the last-level test expects this
        // to become 13.
        return GameDriver.NewGame(new Game1.SaveGame { levelsUnlocked = 12, highScores = new int[16] });
    }

    [Fact]
    public void CampaignLevelIsPlayedToTheStatScreenAndTheNextLevel()
    {
        Game1 game = NewGame();
        using (game)
        {
            GameDriver d = new GameDriver(game, 6000);
            int phase = 0, t = 0, kills = 0;
            bool dialogSeen = false, jumped = false, crouched = false, aimedUp = false, fired = false, meleed = false, lifted = false, thrown = false;
            bool hurt = false, healed = false, locked = false, enemiesReleased = false, lockCleared = false;
            bool bossIntro = false, bossHurt = false, bossDead = false, statSeen = false, nextLevelPlayed = false;
            float bossBarFull = 0;
            WallPickup block = null;
            d.Run(frame =>
            {
                Player p = d.PlayerOn(0);
                List<ScreenLock> locks = d.Get<List<ScreenLock>>("screenLocks");
                Boss boss = d.Get<Boss>("levelBoss");
                // Phase changes are collected in next and applied after the switch, which also
                // resets t.
                int next = phase;
                t++;
                switch (phase)
                {
                    case 0: // to the tutorial
                        if (d.ToLevel(frame, 0, Game1.PvPRules.LMS, 0, 1))
                        {
                            next = 1;
                        }
                        break;
                    case 1: // walk right into the opening dialog, hold Y to skip it
                        if (Engine.paused)
                        {
                            dialogSeen = true;
                            d.Hold(0, Y);
                        }
                        else
                        {
                            d.Hold(0, Right);
                            // Requires the dialog first, so walking past X 700 alone does not end
                            // the phase.
                            if (dialogSeen && p.position.X > 700)
                            {
                                next = 2;
                            }
                        }
                        break;
                    case 2: // jump, crouch, aim up, fire, melee
                        // Thirty-frame windows: jump 0-39, crouch 40-69, aim up 70-99, fire
                        // 100-129, melee 130-159, then phase 3.
                        if (t < 40) { d.Pulse(t, A, 60); jumped |= p.velocity.Y < 0 && !p.onGround; }
                        else if (t < 70) { d.Hold(0, Down); crouched |= p.crouching; }
                        else if (t < 100) { d.Hold(0, Up); aimedUp |= p.angle == -90; }
                        else if (t < 130) { d.Pulse(t, X, 10); fired |= p.statTracker.shotsFired > 0; }
                        else if (t < 160) { d.Pulse(t, Y, 10); meleed |= p.combo > 0; }
                        else next = 3;
                        break;
                    case 3: // walk to the block, lift it (LB) and throw it (LB)
                        if (block == null)
                        {
                            block = (WallPickup)d.Get<List<Wall>>("wallList").Find(w => w is WallPickup);
                        }
                        // Walks until the gap to the block is at most 8 px; t stays 0 so the lift
                        // timing starts at the block.
                        if (!lifted && block.rect.Left - p.rect.Right > 8)
                        {
                            d.Hold(0, Right);
                            t = 0;
                        }
                        else if (!lifted)
                        {
                            d.Pulse(t, LB, 20);
                            lifted = p.pickedUpWall == block;
                            // Resetting t while lifting makes the throw phase time from the frame
                            // the lift succeeded.
                            t = 0;
                        }
                        else if (!thrown)
                        {
                            d.Pulse(t, LB, 20);
                            // The t > 10 guard keeps the frames right after the lift from counting
                            // as a throw.
                            thrown = t > 10 && p.pickedUpWall == null && !block.held;
                        }
                        else if (t > 60)
                        {
                            next = 4;
                        }
                        else
                        {
                            d.Hold(0);
                        }
                        break;
                    case 4: // jump over the thrown block, walk over the acid (hurt) and the health pickup (healed), on to the first screen lock
                        d.Hold(0, Right);
                        // Jumps for 2 of every 10 frames only while blocked, that is while
                        // horizontal speed is zero.
                        d.Pads.SetButton(0, A, p.velocity.X == 0 && t % 10 < 2);
                        hurt |= p.HP < 100;
                        // Healed counts only after damage, once HP is back to exactly 100.
                        healed |= hurt && p.HP == 100;
                        if (locks[0].screenLocked)
                        {
                            locked = true;
                            next = 5;
                        }
                        break;
                    case 5: // the portals release enemies; fight them facing right until the lock opens
                        List<Enemy> enemies = d.Get<List<Enemy>>("enemyList");
                        enemiesReleased |= enemies.Count > 0;
                        // Alternates fire and melee in 20-frame halves.
                        d.Pulse(t, t % 40 < 20 ? X : Y, 10);
                        // After 300 frames the shortcut runs every frame until the lock opens.
                        if (t > 300)
                        {
                            HurryPortals(d, locks[0]); // shortcut if the fight runs long
                        }
                        kills = p.statTracker.enemiesKilled;
                        if (!locks[0].screenLocked)
                        {
                            lockCleared = true;
                            next = 6;
                        }
                        break;
                    case 6: // shortcut: to the boss arena (the warp point the game's dev key uses), then walk into the boss lock
                        // t is 1 on a phase's first frame because it is incremented before the
                        // switch and reset to 0 on a change.
                        if (t == 1)
                        {
                            p.position = d.Get<Microsoft.Xna.Framework.Vector2>("warpToBoss");
                            p.velocity = Microsoft.Xna.Framework.Vector2.Zero;
                        }
                        if (Engine.paused)
                        {
                            bossIntro = true;
                            d.Hold(0, Y);
                        }
                        else
                        {
                            d.Hold(0, Right);
                        }
                        // The full bar width is read once the intro dialog is over and the boss is
                        // active.
                        if (bossIntro && !Engine.paused && boss.active)
                        {
                            bossBarFull = boss.healthBar.healthRect.Width;
                            next = 7;
                        }
                        break;
                    case 7: // walk at the boss firing down-right until it is hurt, then finish it by its own Damage
                        d.Hold(0, Right, Down);
                        d.Pads.SetButton(0, X, t % 10 < 2);
                        // Reflection is used because HP and maxHP are non-public float fields of
                        // Boss.
                        bossHurt |= (float)typeof(Boss).GetField("HP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boss) < (float)typeof(Boss).GetField("maxHP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boss);
                        // Finishes the boss once real damage is seen, or at frame 400 regardless.
                        if (t == 400 || (bossHurt && boss.alive && t > 2))
                        {
                            boss.Damage(100000f, p);
                        }
                        if (!boss.alive)
                        {
                            bossDead = true;
                            next = 8;
                        }
                        break;
                    case 8: // the outro dialog, then walk right to the exit
                        d.Hold(0, Engine.paused ? Y : Right);
                        if (d.Get<bool>("statScreen"))
                        {
                            statSeen = true;
                            next = 9;
                        }
                        break;
                    case 9: // Start on the stat screen: on to the next level
                        d.Pulse(t, Start, 20);
                        if (Engine.CurrentLevel == 1)
                        {
                            next = 10;
                        }
                        break;
                    case 10:
                        nextLevelPlayed = d.ToLevel(frame, 0, Game1.PvPRules.LMS, 1, 1) && d.PlayerOn(0) != null;
                        // Returning true ends the run.
                        return nextLevelPlayed;
                }
                if (next != phase)
                {
                    phase = next;
                    t = 0;
                }
                return false;
            });

            Assert.True(dialogSeen && jumped && crouched && aimedUp && fired && meleed, "moves");
            Assert.True(lifted && thrown, "block");
            Assert.True(hurt && healed, "health pickup");
            Assert.True(locked && enemiesReleased && lockCleared && kills > 0, "screen lock");
            Assert.True(bossIntro && bossBarFull > 0 && bossHurt && bossDead, "boss");
            Assert.True(statSeen, "stat screen");
            Assert.Equal(1, Engine.CurrentLevel);
            Assert.True(nextLevelPlayed, "level 1 loaded with P1 in it");
        }
    }

    // Setup shortcut for the jobs below (job 6 plays the menus): P1 as Beta, Normal, straight into 'level' as LevelSelect's
    // ActivateGame does. Returns true once the level has loaded.
    static bool AtLevel(GameDriver d, int level)
    {
        // Pad 0 is released every frame until the level is up.
        d.Hold(0);
        if (d.Game1.State != Game1.GameState.Game)
        {
            // The setup runs once, on frame 5, while the game is not yet in Game state.
            if (d.Frame == 5)
            {
                Engine.PvP = false;
                Engine.difficulty = 0;
                Engine.CurrentLevel = level;
                d.Get<bool[]>("controllerActivated")[0] = true;
                d.Get<int[]>("charSelected")[0] = 0;
                Call(d.Game1, "UpdateWeaponStats");
                Call(d.Game1, "ActivateGame");
            }
            return false;
        }
        // A level counts as reached only after Loading clears.
        if (d.Get<bool>("Loading"))
        {
            return false;
        }
        return true;
    }

    // Walks P1 right into the tutorial's opening dialog and skips it with Y. Returns true once it is over.
    static bool PastOpeningDialog(GameDriver d)
    {
        DialogScene scene = d.Get<List<DialogScene>>("dialogScenes")[0];
        d.Hold(0, scene.sceneRunning ? Y : Right);
        return scene.sceneFinished && !Engine.paused;
    }

    // In-game join on 'pad' at t = 0..60: Start opens the slot, A picks the first free character, Back enters the level.
    static void Join(GameDriver d, int pad, int t)
    {
        // Each button is held for 3 frames at t 0, 20 and 40; a negative t presses nothing, so
        // callers can start the join later.
        d.Pads.SetButton(pad, Start, t >= 0 && t < 3);
        d.Pads.SetButton(pad, A, t >= 20 && t < 23);
        d.Pads.SetButton(pad, Back, t >= 40 && t < 43);
    }

    [Fact]
    public void SecondControllerJoinsALevelInProgress()
    {
        Game1 game = NewGame();
        using (game)
        {
            GameDriver d = new GameDriver(game, 3000);
            int start = -1;
            float p1X = 0;
            List<Player> players = null;
            d.Run(frame =>
            {
                if (start < 0)
                {
                    if (AtLevel(d, 0) && PastOpeningDialog(d))
                    {
                        // Waits 30 frames after the dialog before pad 2 starts joining.
                        start = frame + 30;
                    }
                    return false;
                }
                Join(d, 1, frame - start);
                // Right is held only on pad 2, from frame 60 of the join.
                d.Pads.SetButton(1, Right, frame - start >= 60);
                if (frame - start == 60)
                {
                    p1X = d.PlayerOn(0).position.X;
                }
                if (frame - start > 100)
                {
                    players = new List<Player>(d.Get<List<Player>>("players"));
                    return true;
                }
                return false;
            });

            Assert.Equal(Game1.GameState.Game, game.State);
            Assert.Equal(2, players.Count);
            Assert.Equal(1, players[1].controllerIndex);
            Assert.Equal(Player.character.Glitch, players[1].name); // Beta is taken by P1
            // A joining player starts with 3 lives.
            Assert.Equal(3, d.Get<int[]>("playerLives")[1]);
            Assert.True(players[1].position.X > players[0].position.X + 64, "P2 walks right on its own pad");
            // P1 must not have moved, proving pad 2's input drives only P2.
            Assert.Equal(p1X, players[0].position.X);
        }
    }

    [Fact]
    public void DeathsCostLivesThenAContinueThenGameOverLeadsToCharacterSelect()
    {
        Game1 game = NewGame();
        using (game)
        {
            GameDriver d = new GameDriver(game, 4000);
            int phase = 0, t = 0;
            List<int> p1Lives = new List<int>();
            bool respawnShielded = true, removed = false, gameOver = false;
            int continues = 0;
            d.Run(frame =>
            {
                List<Player> players = d.Get<List<Player>>("players");
                int[] lives = d.Get<int[]>("playerLives");
                t++;
                switch (phase)
                {
                    case 0:
                        if (AtLevel(d, 0) && PastOpeningDialog(d))
                        {
                            phase = 1;
                            t = 0;
                        }
                        break;
                    case 1: // P2 joins, so that P1 can continue
                        Join(d, 1, t - 10);
                        if (t > 60 && players.Count == 2)
                        {
                            phase = 2;
                        }
                        break;
                    case 2: // P1 is killed until its lives run out (shortcut: its own Damage, and the 180-frame respawn shield cut short)
                        Player p1 = players.Find(p => p.controllerIndex == 0);
                        if (p1 == null)
                        {
                            // With its lives gone P1 leaves the player list and its controller
                            // slot is deactivated.
                            removed = !d.Get<bool[]>("controllerActivated")[0];
                            phase = 3;
                            t = 0;
                        }
                        else if (p1.respawnTimer > 0)
                        {
                            // A fresh respawn must still have more than 150 of its 180 shield
                            // frames and full HP.
                            respawnShielded &= p1.respawnTimer > 150 && p1.HP == 100;
                            p1Lives.Add(lives[0]);
                            // Ends the shield early so the next Damage call can kill P1.
                            p1.respawnTimer = 0;
                        }
                        else
                        {
                            p1.Damage(1000f);
                        }
                        break;
                    case 3: // P1 continues on its pad
                        Join(d, 0, t - 10);
                        if (t > 60)
                        {
                            continues = d.Get<int[]>("continuesUsed")[0];
                            phase = 4;
                        }
                        break;
                    case 4: // everybody dies: game over
                        foreach (Player p in players)
                        {
                            p.respawnTimer = 0;
                            p.Damage(1000f);
                        }
                        gameOver |= d.Get<bool>("gameOver");
                        if (gameOver)
                        {
                            phase = 5;
                            t = 0;
                        }
                        break;
                    case 5: // Start on the game over screen
                        d.Pads.SetButton(0, Start, t % 20 < 2);
                        return game.State == Game1.GameState.CharacterSelect;
                }
                return false;
            });

            // Lives are recorded at each respawn: 2, 1, 0; the fourth death removes P1.
            Assert.Equal(new[] { 2, 1, 0 }, p1Lives.ToArray());
            Assert.True(respawnShielded);
            Assert.True(removed);
            Assert.Equal(2, continues);
            Assert.True(gameOver);
            Assert.Equal(Game1.GameState.CharacterSelect, game.State);
            // Game over resets the slot's lives and character to -1.
            Assert.Equal(-1, d.Get<int[]>("playerLives")[0]);
            Assert.Equal(-1, d.Get<int[]>("charSelected")[0]);
        }
    }

    // Shortcut: kills the enemies on the level and moves the lock's portal timers on to their next enemy.
    static void HurryPortals(GameDriver d, ScreenLock screenLock)
    {
        foreach (Enemy e in d.Get<List<Enemy>>("enemyList"))
        {
            e.alive = false;
        }
        FieldInfo timerField = typeof(SpawnPoint).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (SpawnPoint sp in screenLock.linkedSpawnPoints)
        {
            // Finds the smallest spawn key after the current timer; int.MaxValue means no spawn is
            // left.
            int timer = (int)timerField.GetValue(sp);
            int next = int.MaxValue;
            foreach (int key in sp.enemiesToSpawn.Keys)
            {
                if (key > timer && key < next)
                {
                    next = key;
                }
            }
            // Sets the timer one short of that key so the enemy comes on the next tick; for timer
            // 40 and keys 30, 100 and 200 it becomes 99. A timer already at key - 1 is left alone.
            if (next != int.MaxValue && next > timer + 1)
            {
                timerField.SetValue(sp, next - 1);
            }
        }
    }

    // Moves the player and the camera as the game's dev warp key does.
    static void Warp(GameDriver d, Player p, Microsoft.Xna.Framework.Vector2 position)
    {
        p.position = position;
        p.velocity = Microsoft.Xna.Framework.Vector2.Zero;
        p.rectUpdate();
        // The camera is moved with the player so the player is not left off screen.
        d.Get<Camera>("camera").Position = position;
    }

    // Shortcut through a level's boss: the game's boss warp point, a walk right into the boss lock, the boss finished by its own
    // Damage, the dialogs skipped with Y, then the player put on the exit. Returns true on the stat screen.
    static bool ThroughBoss(GameDriver d, int t)
    {
        Player p = d.PlayerOn(0);
        Boss boss = d.Get<Boss>("levelBoss");
        if (t == 1 && boss != null)
        {
            Warp(d, p, d.Get<Microsoft.Xna.Framework.Vector2>("warpToBoss"));
        }
        if (t == 200 && boss != null && !boss.active)
        {
            // a warp point below the boss lock's trigger: onto the trigger itself
            Microsoft.Xna.Framework.Rectangle trigger = d.Get<List<ScreenLock>>("screenLocks").Find(l => l.linkedBoss == boss).trigger;
            // Centres the player on the trigger rect.
            Warp(d, p, new Microsoft.Xna.Framework.Vector2(trigger.Center.X - p.rect.Width / 2, trigger.Center.Y - p.rect.Height / 2));
        }
        // no walking in the frames after a warp: the game pulls a player who walks off screen back onto it
        bool warped = t < 10 || (t >= 200 && t < 210);
        if (Engine.paused)
        {
            d.Hold(0, Y);
        }
        else if (warped)
        {
            d.Hold(0);
        }
        else
        {
            d.Hold(0, Right);
        }
        // Damage waits until the boss is active and no dialog is paused, so the intro still plays.
        if (boss != null && boss.active && boss.alive && !Engine.paused)
        {
            boss.Damage(1000000f, p);
        }
        Wall exit = d.Get<List<Wall>>("wallList").Find(w => w is ExitLevel);
        if (exit != null && (boss == null || !boss.alive) && !Engine.paused)
        {
            // Stands the player 2 px above the exit's bottom edge, centred on it.
            Warp(d, p, new Microsoft.Xna.Framework.Vector2(exit.rect.Center.X - p.rect.Width / 2, exit.rect.Bottom - p.rect.Height - 2));
            d.Hold(0);
        }
        return d.Get<bool>("statScreen");
    }

    [Fact]
    public void LastLevelEndsWithTheEndingCinematicAndTheMainMenu()
    {
        Game1 game = NewGame();
        using (game)
        {
            GameDriver d = new GameDriver(game, 4000);
            int phase = 0, t = 0, unlockedBefore = -1;
            bool ending = false;
            d.Run(frame =>
            {
                t++;
                switch (phase)
                {
                    case 0: // the save's 12 beaten levels make the last one playable
                        if (d.ToLevel(frame, 0, Game1.PvPRules.LMS, 12, 1))
                        {
                            // Recorded on load so the unlock can be compared after the ending.
                            unlockedBefore = Engine.levelsUnlocked;
                            phase = 1;
                            t = 0;
                        }
                        break;
                    case 1:
                        if (ThroughBoss(d, t))
                        {
                            phase = 2;
                            t = 0;
                        }
                        break;
                    case 2: // Start on the stat screen, then A every 40 frames through the ending
                        ending |= d.Get<Cinematic>("currentCinematic") != null;
                        // Start every 20 frames until the cinematic begins, then A every 40 frames
                        // through it.
                        d.Pulse(t, ending ? A : Start, ending ? 40 : 20);
                        return game.State == Game1.GameState.MainMenu;
                }
                return false;
            });

            Assert.True(ending);
            Assert.Equal(Game1.GameState.MainMenu, game.State);
            Assert.Null(d.Get<Cinematic>("currentCinematic"));
            Assert.Equal(12, unlockedBefore);
            // Beating the last level raises the unlock count from 12 to 13.
            Assert.Equal(13, Engine.levelsUnlocked);
        }
    }
}
