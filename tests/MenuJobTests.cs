/*
 * Drives the real menus frame by frame through GameDriver. Each test makes a new Game1 with its
 * own save folder, queues steps of button or key presses and waits, then runs the game loop until
 * the last step finishes or the frame limit stops it. Do steps copy what the game shows at that
 * moment into locals, because the menus have moved on by the time the loop returns. The asserts
 * then check those locals, and each game is disposed when its test ends.
 */
using System;
using System.IO;
using LevelEngine;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Plague;
using Xunit;
using static GameDriver;

// Issue 10 jobs 2-5 and 8: the menus, driven through the virtual pads of the real Game1.
[Collection("Game1")]
public class MenuJobTests
{
    // A fresh game with a save (so the title leads straight to the main menu, without the intro), on the main menu.
    static GameDriver ToMainMenu(Game1.SaveGame save, int maxFrames)
    {
        // The save skips the intro, and waiting for ToLevel's MainMenu check means the first
        // queued step starts on a settled main menu.
        GameDriver d = new GameDriver(NewGame(save), maxFrames);
        return d.Wait(t => d.ToLevel(t, 0, Game1.PvPRules.LMS, 0, 1, Game1.GameState.MainMenu));
    }

    static Game1.SaveGame Save(int levelsUnlocked, bool potpourri = false)
    {
        // highScores needs an entry for each level that level select can show.
        return new Game1.SaveGame { levelsUnlocked = levelsUnlocked, highScores = new int[16], Potpourri = potpourri };
    }

    static bool MainMenuReady(GameDriver d)
    {
        // A transitionTimer of -30 marks a screen whose transition has ended and that takes input,
        // the same check ToLevel uses.
        return d.Game1.State == Game1.GameState.MainMenu && d.Get<int>("transitionTimer") == -30;
    }

    [Fact]
    public void MainMenuReachesDeathmatchOptionsCampaignAndExit()
    {
        // The main menu items are 0 Campaign, 1 Deathmatch, 2 Options (the Help state) and 3 Exit,
        // and Up from 0 wraps to 3.
        GameDriver d = ToMainMenu(Save(0), 3000);
        Game1 game = d.Game1;
        using (game)
        {
            bool keyMovesOne = false, keyOptionsAndBack = false, rulesShown = false, rulesCancelled = false, optionsShown = false, campaign = false, backFromCharSelect = false;
            // The keyboard answers for every player: one press moves one item, Enter on Options opens only Options
            d.PressKey(Keys.Down)
                .Do(() => keyMovesOne = d.Get<int>("btnSelectedIndex") == 1)
                .PressKey(Keys.Down)
                .PressKey(Keys.Enter, () => game.State == Game1.GameState.Help)
                .PressKey(Keys.B, () => game.State == Game1.GameState.MainMenu)
                .Do(() => keyOptionsAndBack = d.Get<int>("btnSelectedIndex") == 2 && MainMenuReady(d))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 1)
                .Press(Start, () => d.Get<bool>("SelectPvPRules"))
                .Do(() => rulesShown = Engine.PvP)
                .Wait(t => d.Get<int>("transitionTimer") == 15)
                .Press(B, () => !d.Get<bool>("SelectPvPRules"))
                .Do(() => rulesCancelled = game.State == Game1.GameState.MainMenu)
                .Wait(t => MainMenuReady(d))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                .Press(Start, () => game.State == Game1.GameState.Help)
                .Do(() => optionsShown = true)
                .Press(B, () => game.State == Game1.GameState.MainMenu)
                .Press(Up)
                .Press(Up, () => d.Get<int>("btnSelectedIndex") == 0)
                .Press(Start, () => game.State == Game1.GameState.CharacterSelect)
                .Do(() => campaign = !Engine.PvP)
                // B with no character chosen closes the door; with no controller left, back to the main menu
                .Press(B, () => game.State == Game1.GameState.MainMenu)
                .Do(() => backFromCharSelect = true)
                .Wait(t => MainMenuReady(d))
                .Press(Up, () => d.Get<int>("btnSelectedIndex") == 3)
                .Press(Start);
            // Run returns once the game exits, whether through Exit, the last step finishing or
            // the 3000-frame limit.
            d.Run();

            Assert.True(keyMovesOne && keyOptionsAndBack, "keyboard");
            Assert.True(rulesShown && rulesCancelled && optionsShown && campaign && backFromCharSelect);
            // Exit ended the game while its button was pressed, before the frame limit
            Assert.Equal(d.Steps.Count - 1, d.Index);
            // Staying under the limit shows that the game exited on its own.
            Assert.True(d.Frame < 3000);
        }
    }

    [Fact]
    public void OptionsSetVolumesDeleteSaveShowControlsAndCreditsAndGoBack()
    {
        // The Options items are 0 music, 1 sound, 2 delete save, 3 controls, 4 credits and 5 back.
        // Deleting asks twice: Start opens the confirmation, Right sets confirmDelete2 and Start
        // deletes. The file must still exist while the game asks, and afterwards the unlocked
        // levels and Potpourri are reset.
        GameDriver d = ToMainMenu(Save(5, true), 3000);
        Game1 game = d.Game1;
        using (game)
        {
            // This is the save NewGame wrote, in the folder it set in PLAGUE_SAVE_DIR.
            string save = Path.Combine(Environment.GetEnvironmentVariable("PLAGUE_SAVE_DIR"), "Storage", "SaveData.sav");
            float music = 0, sound = 0;
            bool loaded = false, confirmAsked = false, deleted = false, controls = false, credits = false;
            d.Do(() => loaded = Engine.levelsUnlocked == 5)
                .Press(Down)
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                .Press(Start, () => game.State == Game1.GameState.Help)
                .Do(() => music = d.Get<float>("bgmVolume"))
                .HoldFor(Left, 20)
                .Do(() => music -= d.Get<float>("bgmVolume"))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 1)
                .Do(() => sound = d.Get<float>("sndEfcVolume"))
                .HoldFor(Left, 20)
                .Do(() => sound -= d.Get<float>("sndEfcVolume"))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                .Press(Start, () => d.Get<bool>("confirmDelete"))
                .Do(() => confirmAsked = File.Exists(save))
                .Press(Right, () => d.Get<bool>("confirmDelete2"))
                .Press(Start, () => !d.Get<bool>("confirmDelete"))
                .Do(() => deleted = !File.Exists(save) && Engine.levelsUnlocked == 0 && !d.Get<bool>("potpourriUnlocked"))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 3)
                .Press(Start, () => d.Get<bool>("controlsShow"))
                .Do(() => controls = true)
                .Press(B, () => !d.Get<bool>("controlsShow"))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 4)
                .Press(Start, () => d.Get<bool>("creditsShow"))
                .Do(() => credits = true)
                .Press(B, () => !d.Get<bool>("creditsShow"))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 5)
                .Press(Start, () => game.State == Game1.GameState.MainMenu);
            d.Run();

            Assert.True(loaded && confirmAsked && deleted && controls && credits);
            // Holding Left for 20 frames lowers each volume by 0.15 to 0.25, and the music volume
            // is applied to MediaPlayer.
            Assert.InRange(music, 0.15f, 0.25f);
            Assert.Equal(MediaPlayer.Volume, d.Get<float>("bgmVolume"), 3);
            Assert.InRange(sound, 0.15f, 0.25f);
            Assert.Equal(Game1.GameState.MainMenu, game.State);
            // Back returns to the main menu with the cursor left on Options.
            Assert.Equal(2, d.Get<int>("btnSelectedIndex"));
        }
    }

    [Fact]
    public void CharacterSelectJoinsFourPadsSkipsTakenCharactersCountsDownAndGivesPotpourri()
    {
        // The characters are 0 Beta, 1 Glitch, 2 Ram and 3 Reboot. The three arrays are the game's
        // own and are read once, so the step conditions see the game's later changes to them. A
        // pad joins with its first A and chooses with its second.
        GameDriver d = ToMainMenu(Save(0, true), 4000);
        Game1 game = d.Game1;
        using (game)
        {
            int[] chosen = d.Get<int[]>("charSelected"), highlighted = d.Get<int[]>("buttonHighlighted");
            bool[] activated = d.Get<bool[]>("controllerActivated");
            int skippedBeta = -1, allTaken = -1, timerBefore = 0, timerAfter = 0;
            // Start on Campaign opens character select, and waiting for -30 lets the screen take
            // input before LB is held.
            d.Press(Start, () => game.State == Game1.GameState.CharacterSelect)
                .Wait(t => d.Get<int>("transitionTimer") == -30)
                // P1 takes Beta holding LB: Potpourri
                .Do(() => d.Pads.SetButton(0, LB, true))
                .Press(A, () => chosen[0] == 0)
                .Do(() => d.Pads.SetButton(0, LB, false))
                // P2 joins on Glitch, goes right to Ram, then left twice: Glitch, then past Beta to Reboot
                .Press(A, () => activated[1], 1)
                .Press(Right, () => highlighted[1] == 2, 1)
                .Press(Left, null, 1)
                .Press(Left, null, 1)
                .Do(() => skippedBeta = highlighted[1])
                .Press(A, () => chosen[1] == 3, 1)
                .Press(A, () => activated[2], 2)
                .Press(A, () => chosen[2] == 1, 2)
                // P4 joins on the one character left; right finds no other
                .Press(A, () => activated[3], 3)
                .Press(Right, null, 3)
                .Do(() => allTaken = highlighted[3])
                .Press(A, () => chosen[3] == 2, 3)
                .Do(() => timerBefore = d.Get<int>("charSelectConfirmTimer"))
                .Press(Start)
                .Do(() => timerAfter = d.Get<int>("charSelectConfirmTimer"))
                .Wait(t => game.State == Game1.GameState.LevelSelect);
            d.Run();

            Assert.Equal(Game1.GameState.LevelSelect, game.State);
            // Each pad ends on the character its path led to: P2 skips the taken Beta to reach
            // Reboot, P3 takes Glitch, and P4 finds only Ram free, so Right leaves it there.
            Assert.Equal(new[] { 0, 3, 1, 2 }, chosen);
            Assert.Equal(3, skippedBeta);
            Assert.Equal(2, allTaken);
            // Potpourri goes only to the player who held LB while choosing.
            Assert.Equal(new[] { true, false, false, false }, d.Get<bool[]>("potpourri"));
            // Once all four players have chosen, a countdown runs. It is read between 181 and 299,
            // and pad 0's Start during it lowers it by 60 to 70.
            Assert.InRange(timerBefore, 181, 299);
            Assert.InRange(timerBefore - timerAfter, 60, 70);
        }
    }

    [Fact]
    public void LevelSelectShowsUnlockedLevelsWithHighScoresAndDifficultiesEasyToEpic()
    {
        // With three levels unlocked the cursor reaches index 3 at most, so 150 frames of Right
        // stop there, and one step Left lands on level 2, whose score was set to 1234. Difficulty
        // runs from -1 to 2: four Ups and four Downs reach both ends, and one Up then leaves 1.
        Game1.SaveGame save = Save(3);
        save.highScores[2] = 1234;
        GameDriver d = new GameDriver(NewGame(save), 3000);
        Game1 game = d.Game1;
        using (game)
        {
            int last = -1, easy = 9, epic = -9, highScore = 0;
            // The selection is read only once btnLvlsOffset.X is back at 0, the same condition
            // ToLevel waits for.
            d.Wait(t => d.ToLevel(t, 0, Game1.PvPRules.LMS, 0, 1, Game1.GameState.LevelSelect))
                .HoldFor(Right, 150)
                .Wait(t => d.Get<Microsoft.Xna.Framework.Vector2>("btnLvlsOffset").X == 0)
                .Do(() => last = d.Get<int>("btnSelectedIndex"))
                .HoldFor(Left, 2)
                .Wait(t => d.Get<Microsoft.Xna.Framework.Vector2>("btnLvlsOffset").X == 0)
                .Do(() => highScore = Engine.highScores[d.Get<int>("btnSelectedIndex")])
                .Press(Start, () => d.Get<bool>("selectDifficulty"))
                .Wait(t => d.Get<int>("transitionTimer") == 15)
                .Press(Up).Press(Up).Press(Up).Press(Up)
                .Do(() => easy = Engine.difficulty)
                .Press(Down).Press(Down).Press(Down).Press(Down)
                .Do(() => epic = Engine.difficulty)
                .Press(Up)
                .Press(Start, () => d.Game1.State == Game1.GameState.Game);
            d.Run();

            Assert.Equal(3, last);
            Assert.Equal(1234, highScore);
            Assert.Equal(-1, easy);
            Assert.Equal(2, epic);
            Assert.Equal(Game1.GameState.Game, game.State);
            // Starting enters the level under the cursor with the difficulty chosen last.
            Assert.Equal(2, Engine.CurrentLevel);
            Assert.Equal(1, Engine.difficulty);
        }
    }

    [Fact]
    public void PauseMenuResumesOpensOptionsLeavesAndEndsTheGame()
    {
        // Two pads play level 0. playerPaused is -1 when no player holds the pause. On the pause
        // menu, 0 resumes, 1 opens Options, 2 ends the game to the main menu and 3 leaves the game
        // for that player.
        GameDriver d = new GameDriver(NewGame(Save(0)), 2500);
        Game1 game = d.Game1;
        using (game)
        {
            float music = 0, selfPausedMusic = 0;
            bool resumed = false, options = false, selfPausedBack = false, left = false;
            Func<bool> paused = () => game.State == Game1.GameState.PauseMenu;
            Func<bool> playing = () => game.State == Game1.GameState.Game;
            // Waits until the level has loaded and the engine is unpaused before anyone pauses.
            d.Wait(t => d.ToLevel(t, 0, Game1.PvPRules.LMS, 0, 2))
                .Wait(t => !Engine.paused)
                .Press(Start, paused, 1)
                .Press(Start, playing, 1)
                .Do(() => resumed = d.Get<int>("playerPaused") == -1)
                .Press(Start, paused)
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 1)
                .Press(Start, () => game.State == Game1.GameState.HelpPause)
                .Do(() => music = d.Get<float>("bgmVolume"))
                .HoldFor(Right, 20)
                .Do(() => music = d.Get<float>("bgmVolume") - music)
                .Press(B, paused)
                .Do(() => options = d.Get<int>("btnSelectedIndex") == 0)
                .Press(B, playing)
                // The game pauses itself (its window lost the focus); player 2 opens Options, turns the music down and goes back
                .Do(() =>
                {
                    // With playerPaused at -1 no player owns this pause, so pad 1 is expected to
                    // work the menu; the cursor and updateTimer start from 0.
                    d.Set("playerPaused", -1);
                    game.State = Game1.GameState.PauseMenu;
                    d.Set("btnSelectedIndex", 0);
                    d.Set("updateTimer", 0);
                })
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 1, 1)
                .Press(Start, () => game.State == Game1.GameState.HelpPause, 1)
                .Do(() => selfPausedMusic = d.Get<float>("bgmVolume"))
                .HoldFor(Left, 20, 1)
                .Do(() => selfPausedMusic -= d.Get<float>("bgmVolume"))
                .Press(B, paused, 1)
                .Press(B, playing, 1)
                .Do(() => selfPausedBack = true)
                // Player 2 pauses: four items, Up wraps to Leave Game
                .Press(Start, paused, 1)
                .Press(Up, () => d.Get<int>("btnSelectedIndex") == 3, 1)
                .Press(Start, playing, 1)
                .Do(() => left = d.Players().Count == 1 && !d.Get<bool[]>("controllerActivated")[1])
                .Press(Start, paused)
                .Press(Down)
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                .Press(Start, () => game.State == Game1.GameState.MainMenu);
            d.Run();

            // The message records the step and game state the run stopped at, so a run cut off by
            // the frame limit shows where it stalled.
            Assert.True(resumed && options && selfPausedBack && left, "stopped at step " + d.Index + " of " + d.Steps.Count + ", state " + game.State
                + ", loading " + d.Get<bool>("Loading") + ", Engine.paused " + Engine.paused + ", fps " + d.Get<float>("_DisplayFPS"));
            // Right raises the music and Left lowers it, each by 0.15 to 0.25 over 20 frames.
            Assert.InRange(music, 0.15f, 0.25f);
            Assert.InRange(selfPausedMusic, 0.15f, 0.25f);
            Assert.Equal(Game1.GameState.MainMenu, game.State);
        }
    }
}
