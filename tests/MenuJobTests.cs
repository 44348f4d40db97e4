using System;
using System.Collections.Generic;
using System.IO;
using LevelEngine;
using Microsoft.Xna.Framework.Media;
using Plague;
using Xunit;

// Issue 10 jobs 2-5 and 8: the menus, driven through the virtual pads of the real Game1.
[Collection("Game1")]
public class MenuJobTests
{
    const int A = 0, B = 1, Start = 6, LB = 9, Up = 11, Down = 12, Left = 13, Right = 14;

    // Runs the steps one after another; a step gets the frames since it began and returns true when it is done.
    class Script
    {
        public GameDriver D;
        public List<Func<int, bool>> Steps = new List<Func<int, bool>>();
        public int Index, Begin;

        public Script(GameDriver d)
        {
            D = d;
        }

        public bool Step(int frame)
        {
            if (Index < Steps.Count && Steps[Index](frame - Begin))
            {
                Index++;
                Begin = frame + 1;
            }
            return Index == Steps.Count;
        }

        // Taps the button (2 frames down, 6 up) until 'until' holds; once if there is no 'until'.
        public Script Press(int button, Func<bool> until = null, int pad = 0)
        {
            Steps.Add(t =>
            {
                D.Pads.SetButton(pad, button, t % 8 < 2);
                return t % 8 == 7 && (until == null || until());
            });
            return this;
        }

        public Script Hold(int button, int frames, int pad = 0)
        {
            Steps.Add(t =>
            {
                D.Pads.SetButton(pad, button, t < frames);
                return t == frames + 2;
            });
            return this;
        }

        public Script Wait(Func<bool> until)
        {
            Steps.Add(t => until());
            return this;
        }

        public Script Do(Action action)
        {
            Steps.Add(t =>
            {
                action();
                return true;
            });
            return this;
        }
    }

    // A fresh game whose save folder holds a save (so the title leads straight to the main menu, without the intro).
    static Game1 NewGame(int levelsUnlocked, int highScore2, bool potpourri)
    {
        Game1 game = GameDriver.NewGame();
        string folder = Path.Combine(Environment.GetEnvironmentVariable("PLAGUE_SAVE_DIR"), "Storage");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "SaveData.sav"), "<?xml version=\"1.0\"?><SaveGame><levelsUnlocked>" + levelsUnlocked
            + "</levelsUnlocked><highScores><int>0</int><int>0</int><int>" + highScore2 + "</int>" + string.Concat(System.Linq.Enumerable.Repeat("<int>0</int>", 13))
            + "</highScores><Potpourri>" + (potpourri ? "true" : "false") + "</Potpourri></SaveGame>");
        return game;
    }

    static bool MainMenuReady(GameDriver d)
    {
        return d.Game1.State == Game1.GameState.MainMenu && d.Get<int>("transitionTimer") == -30;
    }

    // Start on the title screen, then wait for the main menu to take input.
    static Script ToMainMenu(GameDriver d)
    {
        Script s = new Script(d);
        return s.Press(Start, () => d.Game1.State == Game1.GameState.MainMenu).Wait(() => MainMenuReady(d));
    }

    [Fact]
    public void MainMenuReachesDeathmatchOptionsCampaignAndExit()
    {
        Game1 game = NewGame(0, 0, false);
        using (game)
        {
            GameDriver d = new GameDriver(game, 3000);
            Script s = ToMainMenu(d);
            bool rulesShown = false, rulesCancelled = false, optionsShown = false, campaign = false, backFromCharSelect = false;
            s.Press(Down, () => d.Get<int>("btnSelectedIndex") == 1)
                .Press(Start, () => d.Get<bool>("SelectPvPRules"))
                .Do(() => rulesShown = Engine.PvP)
                .Wait(() => d.Get<int>("transitionTimer") == 15)
                .Press(B, () => !d.Get<bool>("SelectPvPRules"))
                .Do(() => rulesCancelled = game.State == Game1.GameState.MainMenu)
                .Wait(() => MainMenuReady(d))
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
                .Wait(() => MainMenuReady(d))
                .Press(Up, () => d.Get<int>("btnSelectedIndex") == 3)
                .Press(Start);
            d.Run(s.Step);

            Assert.True(rulesShown && rulesCancelled && optionsShown && campaign && backFromCharSelect);
            // Exit ended the game while its button was pressed, before the frame limit
            Assert.Equal(s.Steps.Count - 1, s.Index);
            Assert.True(d.Frame < 3000);
        }
    }

    [Fact]
    public void OptionsSetVolumesDeleteSaveShowControlsAndCreditsAndGoBack()
    {
        Game1 game = NewGame(5, 0, true);
        using (game)
        {
            GameDriver d = new GameDriver(game, 3000);
            Script s = ToMainMenu(d);
            string save = Path.Combine(Environment.GetEnvironmentVariable("PLAGUE_SAVE_DIR"), "Storage", "SaveData.sav");
            float music = 0, sound = 0;
            bool loaded = false, confirmAsked = false, deleted = false, controls = false, credits = false;
            s.Do(() => loaded = Engine.levelsUnlocked == 5)
                .Press(Down)
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                .Press(Start, () => game.State == Game1.GameState.Help)
                .Do(() => music = d.Get<float>("bgmVolume"))
                .Hold(Left, 20)
                .Do(() => music -= d.Get<float>("bgmVolume"))
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 1)
                .Do(() => sound = d.Get<float>("sndEfcVolume"))
                .Hold(Left, 20)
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
            d.Run(s.Step);

            Assert.True(loaded && confirmAsked && deleted && controls && credits);
            Assert.InRange(music, 0.15f, 0.25f);
            Assert.Equal(MediaPlayer.Volume, d.Get<float>("bgmVolume"), 3);
            Assert.InRange(sound, 0.15f, 0.25f);
            Assert.Equal(Game1.GameState.MainMenu, game.State);
            Assert.Equal(2, d.Get<int>("btnSelectedIndex"));
        }
    }

    [Fact]
    public void CharacterSelectJoinsFourPadsSkipsTakenCharactersCountsDownAndGivesPotpourri()
    {
        Game1 game = NewGame(0, 0, true);
        using (game)
        {
            GameDriver d = new GameDriver(game, 4000);
            Script s = ToMainMenu(d);
            int[] chosen = d.Get<int[]>("charSelected"), highlighted = d.Get<int[]>("buttonHighlighted");
            bool[] activated = d.Get<bool[]>("controllerActivated");
            int skippedBeta = -1, allTaken = -1, timerBefore = 0, timerAfter = 0;
            s.Press(Start, () => game.State == Game1.GameState.CharacterSelect)
                .Wait(() => d.Get<int>("transitionTimer") == -30)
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
                .Wait(() => game.State == Game1.GameState.LevelSelect);
            d.Run(s.Step);

            Assert.Equal(Game1.GameState.LevelSelect, game.State);
            Assert.Equal(new[] { 0, 3, 1, 2 }, chosen);
            Assert.Equal(3, skippedBeta);
            Assert.Equal(2, allTaken);
            Assert.Equal(new[] { true, false, false, false }, d.Get<bool[]>("potpourri"));
            Assert.InRange(timerBefore, 181, 299);
            Assert.InRange(timerBefore - timerAfter, 60, 70);
        }
    }

    // From the title to the level select: Campaign, P1 on Beta (and P2 on the next free character), the countdown skipped.
    static Script ToLevelSelect(GameDriver d, bool twoPlayers)
    {
        Script s = ToMainMenu(d);
        s.Press(Start, () => d.Game1.State == Game1.GameState.CharacterSelect)
            .Wait(() => d.Get<int>("transitionTimer") == -30)
            .Press(A, () => d.Get<int[]>("charSelected")[0] == 0);
        if (twoPlayers)
        {
            s.Press(A, () => d.Get<bool[]>("controllerActivated")[1], 1).Press(A, () => d.Get<int[]>("charSelected")[1] == 1, 1);
        }
        return s.Press(Start, () => d.Game1.State == Game1.GameState.LevelSelect).Wait(() => d.Get<int>("transitionTimer") == -30);
    }

    [Fact]
    public void LevelSelectShowsUnlockedLevelsWithHighScoresAndDifficultiesEasyToEpic()
    {
        Game1 game = NewGame(3, 1234, false);
        using (game)
        {
            GameDriver d = new GameDriver(game, 3000);
            Script s = ToLevelSelect(d, false);
            int last = -1, easy = 9, epic = -9, highScore = 0;
            s.Hold(Right, 150)
                .Wait(() => d.Get<Microsoft.Xna.Framework.Vector2>("btnLvlsOffset").X == 0)
                .Do(() => last = d.Get<int>("btnSelectedIndex"))
                .Hold(Left, 2)
                .Wait(() => d.Get<Microsoft.Xna.Framework.Vector2>("btnLvlsOffset").X == 0)
                .Do(() => highScore = Engine.highScores[d.Get<int>("btnSelectedIndex")])
                .Press(Start, () => d.Get<bool>("selectDifficulty"))
                .Wait(() => d.Get<int>("transitionTimer") == 15)
                .Press(Up).Press(Up).Press(Up).Press(Up)
                .Do(() => easy = Engine.difficulty)
                .Press(Down).Press(Down).Press(Down).Press(Down)
                .Do(() => epic = Engine.difficulty)
                .Press(Up)
                .Press(Start, () => d.Game1.State == Game1.GameState.Game);
            d.Run(s.Step);

            Assert.Equal(3, last);
            Assert.Equal(1234, highScore);
            Assert.Equal(-1, easy);
            Assert.Equal(2, epic);
            Assert.Equal(Game1.GameState.Game, game.State);
            Assert.Equal(2, Engine.CurrentLevel);
            Assert.Equal(1, Engine.difficulty);
        }
    }

    [Fact]
    public void PauseMenuResumesOpensOptionsLeavesAndEndsTheGame()
    {
        Game1 game = NewGame(0, 0, false);
        using (game)
        {
            GameDriver d = new GameDriver(game, 1500);
            Script s = ToLevelSelect(d, true);
            float music = 0;
            bool resumed = false, options = false, left = false;
            Func<bool> paused = () => game.State == Game1.GameState.PauseMenu;
            Func<bool> playing = () => game.State == Game1.GameState.Game;
            s.Press(Start, () => d.Get<bool>("selectDifficulty"))
                .Press(Start, playing)
                .Wait(() => !d.Get<bool>("Loading") && !Engine.paused)
                .Press(Start, paused, 1)
                .Press(Start, playing, 1)
                .Do(() => resumed = d.Get<int>("playerPaused") == -1)
                .Press(Start, paused)
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 1)
                .Press(Start, () => game.State == Game1.GameState.HelpPause)
                .Do(() => music = d.Get<float>("bgmVolume"))
                .Hold(Right, 20)
                .Do(() => music = d.Get<float>("bgmVolume") - music)
                .Press(B, paused)
                .Do(() => options = d.Get<int>("btnSelectedIndex") == 0)
                .Press(B, playing)
                // Player 2 pauses: four items, Up wraps to Leave Game
                .Press(Start, paused, 1)
                .Press(Up, () => d.Get<int>("btnSelectedIndex") == 3, 1)
                .Press(Start, playing, 1)
                .Do(() => left = d.Get<System.Collections.Generic.List<Player>>("players").Count == 1 && !d.Get<bool[]>("controllerActivated")[1])
                .Press(Start, paused)
                .Press(Down)
                .Press(Down, () => d.Get<int>("btnSelectedIndex") == 2)
                .Press(Start, () => game.State == Game1.GameState.MainMenu);
            d.Run(s.Step);

            Assert.True(resumed && options && left, "stopped at step " + s.Index + " of " + s.Steps.Count + ", state " + game.State
                + ", loading " + d.Get<bool>("Loading") + ", Engine.paused " + Engine.paused + ", fps " + d.Get<float>("_DisplayFPS"));
            Assert.InRange(music, 0.15f, 0.25f);
            Assert.Equal(Game1.GameState.MainMenu, game.State);
        }
    }
}
