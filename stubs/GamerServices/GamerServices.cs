// Stand-in for XNA's GamerServices (an online sign-in and marketplace service, not rebuilt here):
// just the two members the game uses. No purchase can be made, so the game is always a trial copy;
// only a test's own call may set IsTrialMode otherwise.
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
        static bool isTrialMode = true;

        public static bool IsTrialMode { get { return isTrialMode; } internal set { isTrialMode = value; } }
    }
}
