using LevelEngine;
using Plague;
using Xunit;

[Collection("Game1")]
public class GameStartTests
{
    [Fact]
    public void StartOnTitleScreenLeadsThroughIntroToMainMenu()
    {
        using (Game1 game = GameDriver.NewGame())
        {
            GameDriver d = new GameDriver(game, 1500);
            bool introSeen = false;
            // Start on the title screen, then a short A every 40 frames: each ends one frame of the intro
            d.Run(frame =>
            {
                // The intro only exists while it plays, so it is sampled on every frame; a single
                // check at the end would find it gone.
                introSeen |= d.Get<Cinematic>("currentCinematic") != null;
                return d.ToLevel(frame, 0, Game1.PvPRules.LMS, 0, 1, Game1.GameState.MainMenu);
            });

            Assert.True(introSeen);
            Assert.Null(d.Get<Cinematic>("currentCinematic"));
            Assert.Equal(Game1.GameState.MainMenu, game.State);
        }
    }
}
