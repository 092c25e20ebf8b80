/*
 * Starts the game through GameRunner, checks that loading is complete while game-state slot 1 is
 * still None, then steps frames until that slot reaches StartScreen.
 */
using Xunit;

namespace Cops_N_Robbers.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameLoadsThenTheSplashGivesWayToTheStartScreen()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.Start())
                {
                    Assert.True(Global.loadComplete);
                    Assert.Equal(GameState.None, Global.gameState[1]);
                    run.FramesUntil(() => Global.gameState[1] == GameState.StartScreen, 400);
                }
            });
        }
    }
}
