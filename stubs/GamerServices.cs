// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox sign-in and marketplace service.
// Nothing is bought here: the game is always a trial, unless a test sets IsTrialMode itself.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;
    }
}
