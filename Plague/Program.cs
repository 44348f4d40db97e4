/*
 * Creates the game, adds VirtualGamePads as a component, runs it, then disposes it.
 */
using Stubs;

namespace Plague
{
    static class Program
    {
        static void Main()
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new VirtualGamePads(game));
                game.Run();
            }
        }
    }
}
