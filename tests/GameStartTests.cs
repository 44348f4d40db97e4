using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Plague;
using Stubs;
using Xunit;

// MonoGame queues a disposed GraphicsDevice's GL context and deletes it only in the next Game.Run loop
// (GraphicsDevice.DisposeContexts), by when SDL_Quit of its own Game has closed its X display: that segfaults.
// So before each test, forget the contexts of games already disposed.
[assembly: ForgetDisposedGLContexts]

public class ForgetDisposedGLContexts : Xunit.Sdk.BeforeAfterTestAttribute
{
    public override void Before(MethodInfo methodUnderTest)
    {
        ((System.Collections.IList)typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice)
            .GetField("_disposeContexts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }
}

[CollectionDefinition("Game1", DisableParallelization = true)]
public class Game1Collection
{
}

[Collection("Game1")]
public class GameStartTests
{
    class Driver : GameComponent
    {
        public Action<int> Step;
        int frame;

        public Driver(Game game, Action<int> step)
            : base(game)
        {
            Step = step;
        }

        public override void Update(GameTime gameTime)
        {
            Step(frame++);
        }
    }

    [Fact]
    public void StartOnTitleScreenLeadsThroughIntroToMainMenu()
    {
        Environment.SetEnvironmentVariable("PLAGUE_SAVE_DIR", Directory.CreateTempSubdirectory().FullName);
        using (Game1 game = new Game1())
        {
            VirtualGamePads pads = new VirtualGamePads(game);
            game.Components.Add(pads);
            FieldInfo cinematic = typeof(Game1).GetField("currentCinematic", BindingFlags.Instance | BindingFlags.NonPublic);
            bool introSeen = false, introEnded = false;
            game.Components.Add(new Driver(game, frame =>
            {
                // Start once on the title screen, then a short A every 40 frames: each ends one frame of the intro
                pads.SetButton(0, 6, frame >= 10 && frame < 14);
                pads.SetButton(0, 0, introSeen && frame % 40 < 3);
                if (game.State == Game1.GameState.MainMenu)
                {
                    introSeen |= cinematic.GetValue(game) != null;
                    introEnded = introSeen && cinematic.GetValue(game) == null;
                }
                if (introEnded || frame > 1500)
                    game.Exit();
            }));
            game.Run();

            Assert.True(introEnded);
            Assert.Equal(Game1.GameState.MainMenu, game.State);
        }
    }
}
