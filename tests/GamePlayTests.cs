/*
 * Plays level 1 from a fresh game and checks scoring, lives, pickups, cops, hazards, level
 * changes, game over, pausing and trial mode through Global's fields and the gameplay screen's
 * private fields. Most tests set up one case directly, by changing GameRunner.Map cells or moving
 * an object onto a chosen cell, then run one or a few frames so that a single update meets it.
 * Positions are grid cells: startPos is where an object is, and startPoint is the cell a busted
 * car or a blown-up cop goes back to.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cops_N_Robbers.Tests
{
    /// <summary>
    /// A game played from the start menu. Level 1 starts the car at (1, 1) with coins along the top
    /// road to the right of it.
    /// </summary>
    public class GamePlayTests
    {
        /// <summary>
        /// Tests that need the car to stop at x put a blocking Center piece just past it, since the
        /// key is let go only once X reaches x.
        /// </summary>
        static void DriveRightTo(GameRunner run, int x)
        {
            run.Hold(Keys.Right);
            run.FramesUntil(() => Global.player1.startPos.X >= x, 100);
            run.Release(Keys.Right);
        }

        [Fact]
        public void ANewGameStartsOnLevelOneAndTheCarAnswersTheArrows()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    Assert.Equal(0, Global.score);
                    Assert.Equal(3, Global.player1.lives);
                    Assert.Equal(1, GameRunner.Get<int>(Global.gamePlayScreen, "numOfTNT"));
                    Assert.Equal(1, Global.gamePlayScreen.levelNum);
                    Assert.Equal(new Vector2(1, 1), Global.player1.startPos);

                    // Down is taken at the first crossing the car comes to.
                    DriveRightTo(run, 2);
                    run.Hold(Keys.Down);
                    run.FramesUntil(() => Global.player1.startPos.Y >= 2, 100);
                    Assert.Equal(4, Global.player1.startPos.X);
                }
            });
        }

        [Fact]
        public void ACoinMoneyAndTntArePickedUp()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // Money at 3, TNT at 4 and a Center block at 5 on the top road, so the car
                    // stops at 4 after all three pickups.
                    GameRunner.Map[3, 1] = MapPiece.Money;
                    GameRunner.Map[4, 1] = MapPiece.TNT;
                    GameRunner.Map[5, 1] = MapPiece.Center;

                    DriveRightTo(run, 4);
                    run.Frames(5);
                    Assert.Equal(new Vector2(4, 1), Global.player1.startPos);
                    // 125 is the coin at 2, 1, worth 25 as the life test relies on, plus 100 from
                    // the money and TNT.
                    Assert.Equal(25 + 100, Global.score);
                    // The money makes the cops stop chasing for four seconds.
                    Assert.Equal(2, GameRunner.Get<int>(Global.gamePlayScreen, "activeLight"));
                    // activeLight 2 is the state in which cops flee, as Headings(2) shows below.
                    Assert.True(GameRunner.Get<float>(Global.gamePlayScreen, "invulTimer") > 3f);
                    Assert.True(GameRunner.Get<int>(Global.gamePlayScreen, "numOfTNT") > 1);
                    Assert.Equal(MapPiece.None, GameRunner.Map[4, 1]);
                }
            });
        }

        [Fact]
        public void EveryTenThousandPointsGiveALife()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // 9975 plus the 25-point coin at 2, 1 lands exactly on 10000, giving a fourth
                    // life.
                    Global.score = 10000 - 25;
                    DriveRightTo(run, 2);
                    run.Frame();
                    Assert.Equal(4, Global.player1.lives);

                    // The next life comes at 20000, a score the bonus ten keeps it from landing on.
                    Global.score += 10000 - 25;
                    DriveRightTo(run, 3);
                    run.Frame();
                    Assert.Equal(5, Global.player1.lives);
                }
            });
        }

        [Fact]
        public void ACopThatReachesTheCarBustsIt()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // The car is moved off its start point first, so that its reset to startPoint
                    // below can be seen.
                    DriveRightTo(run, 3);
                    run.Frames(3);
                    GameObject cop = Global.cops[0];
                    // Putting the cop on the car's cell makes the next frame meet a bust without
                    // waiting for the chase.
                    cop.startPos = cop.endPos = Global.player1.startPos;
                    run.Frame();

                    Assert.Equal(2, Global.player1.lives);
                    Assert.Equal(Global.player1.startPoint, Global.player1.startPos);
                    Assert.Equal(cop.startPoint, cop.startPos);
                }
            });
        }

        /// <summary>
        /// Counts the headings a cop picks at a crossing, with the car straight to its left.
        /// </summary>
        static int[] Headings(int activeLight)
        {
            // Calls CopAI 400 times in a row, with no frames between. Each round puts the cop back
            // at 19, 7 heading Up, clears its canGo...Prev flags so no earlier round's turn
            // carries over, and puts the car at 4, 7; count[0] counts Left and count[1] counts
            // Right.
            GameRunner.Set(Global.gamePlayScreen, "activeLight", activeLight);
            int[] count = new int[2];
            GameObject cop = new GameObject();
            for (int i = 0; i < 400; i++)
            {
                cop.startPos = cop.endPos = new Vector2(19, 7);
                cop.heading = Keys.Up;
                cop.canGoUpPrev = cop.canGoDownPrev = cop.canGoLeftPrev = cop.canGoRightPrev = Keys.None;
                Global.player1.startPos = new Vector2(4, 7);
                Global.gamePlayScreen.CopAI(cop);
                if (cop.heading == Keys.Left) count[0]++;
                if (cop.heading == Keys.Right) count[1]++;
            }
            return count;
        }

        [Fact]
        public void CopsHeadForTheCarAndFleeAGhost()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // Left, up and right are open (a cop does not turn back); three times in four
                    // the way toward the car is added once more.
                    int[] chasing = Headings(0);
                    Assert.True(chasing[0] > chasing[1] + 30, "left " + chasing[0] + ", right " + chasing[1]);

                    // With activeLight 2 the preference turns round, and the cop heads right, away
                    // from the car.
                    int[] fleeing = Headings(2);
                    Assert.True(fleeing[1] > fleeing[0] + 30, "left " + fleeing[0] + ", right " + fleeing[1]);
                }
            });
        }

        [Fact]
        public void SpaceDropsTntThatBlowsUpACop()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // Not at the start point: TNT is refused there.
                    run.Press(Keys.Space);
                    Assert.Equal(1, GameRunner.Get<int>(Global.gamePlayScreen, "numOfTNT"));

                    // A Center block at 4 stops the car at 3, off the start point, where the TNT
                    // is dropped and lit.
                    GameRunner.Map[4, 1] = MapPiece.Center;
                    DriveRightTo(run, 3);
                    run.Press(Keys.Space);
                    Assert.Equal(0, GameRunner.Get<int>(Global.gamePlayScreen, "numOfTNT"));
                    Assert.Equal(MapPiece.TNT_lit, GameRunner.Map[3, 1]);

                    int score = Global.score;
                    GameObject cop = Global.cops[0];
                    // A cop moved onto the lit TNT is blown up on the next frame: 500 points, the
                    // cop back at its startPoint and the cell cleared.
                    cop.startPos = cop.endPos = new Vector2(3, 1);
                    run.Frame();

                    Assert.Equal(score + 500, Global.score);
                    Assert.Equal(cop.startPoint, cop.startPos);
                    Assert.Equal(MapPiece.None, GameRunner.Map[3, 1]);
                }
            });
        }

        [Fact]
        public void TheHelicopterDropsSpikesThatSlowTheCar()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // HelicopterAI is called directly until the helicopter goes active; then up to
                    // 150 frames pass for it to drop the spikes.
                    while (!Global.helicopter.active)
                        Global.gamePlayScreen.HelicopterAI();
                    run.FramesUntil(() => Global.roadSpikes.active, 150);

                    float speed = Global.player1.speed;
                    // The spikes are moved onto the car's path at 2, 1; driving over them uses
                    // them up and cuts the speed to a quarter, with 0.001 allowed for float
                    // rounding.
                    Global.roadSpikes.startPos = new Vector2(2, 1);
                    DriveRightTo(run, 2);
                    Assert.False(Global.roadSpikes.active);
                    Assert.True(Global.player1.speed <= speed / 4 + 0.001f);
                }
            });
        }

        [Fact]
        public void ASundayDriverBlocksTheWay()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // A driver with speed 0 stays at 3, 1, so forty frames of Right leave the car
                    // behind it at 2, 1.
                    GameObject driver = Global.sundayDrivers[0];
                    driver.startPos = driver.endPos = new Vector2(3, 1);
                    driver.speed = 0;
                    run.Hold(Keys.Right);
                    run.Frames(40);
                    Assert.Equal(new Vector2(2, 1), Global.player1.startPos);
                }
            });
        }

        [Fact]
        public void ABonusItemIsWorthAThousand()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // Center at 3 stops the car at 2, where the bonus object is placed by hand for
                    // one frame.
                    GameRunner.Map[3, 1] = MapPiece.Center;
                    DriveRightTo(run, 2);
                    int score = Global.score;
                    Global.bonusObj.active = true;
                    Global.bonusTimer = 15;
                    Global.bonusObj.startPos = Global.bonusObj.endPos = Global.player1.startPos;
                    run.Frame();
                    Assert.Equal(score + 1000, Global.score);
                    Assert.False(Global.bonusObj.active);
                    Assert.True(Global.bonusItemOnLevelOnce);
                }
            });
        }

        [Fact]
        public void TheLastCoinEndsTheLevelAndTheNextIsLoaded()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    MapPiece[,] map = GameRunner.Map;
                    // Clears every coin of the 42 by 24 map except the one at 2, 1, so driving
                    // onto it takes the last coin.
                    for (int x = 0; x < 42; x++)
                        for (int y = 0; y < 24; y++)
                            if (map[x, y] == MapPiece.Coin && !(x == 2 && y == 1)) map[x, y] = MapPiece.None;
                    DriveRightTo(run, 2);
                    // The post-game phase begins within 10 frames and level 2 loads within 200
                    // more; the new level starts in its pre-game phase, with the car reset and
                    // daylight back.
                    run.FramesUntil(() => GameRunner.Get<bool>(Global.gamePlayScreen, "isPostGame"), 10);
                    run.FramesUntil(() => Global.gamePlayScreen.levelNum == 2, 200);

                    Assert.Equal(MapPiece.Coin, GameRunner.Map[2, 1]);
                    Assert.Equal(Global.player1.startPoint, Global.player1.startPos);
                    Assert.True(GameRunner.Get<bool>(Global.gamePlayScreen, "isPreGame"));
                    Assert.False(GameRunner.Get<bool>(Global.gamePlayScreen, "isDark"));
                }
            });
        }

        [Fact]
        public void AfterLevelEightTheMapsWrapAndNightFalls()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // Level 8 is ended by hand: the post-game flag with a zero timer makes the
                    // next frame load the next level.
                    Global.gamePlayScreen.levelNum = 8;
                    GameRunner.Set(Global.gamePlayScreen, "isPostGame", true);
                    GameRunner.Set(Global.gamePlayScreen, "postGameTimer", 0f);
                    run.Frame();

                    Assert.Equal(9, Global.gamePlayScreen.levelNum);
                    Assert.True(GameRunner.Get<bool>(Global.gamePlayScreen, "isDark"));
                    // Level 9 is played on the first map: two cops, as in level1.csv.
                    Assert.Equal(2, Global.cops.Count);
                }
            });
        }

        [Fact]
        public void AtGameOverTheTypedNameIsSavedAndSurvivesARestart()
        {
            // Kept outside the runners, so the second game can look for the first game's score.
            int score = 0;
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    DriveRightTo(run, 3);
                    // Zero lives ends the game on the next frame, and the letters typed after that
                    // go into the name.
                    Global.player1.lives = 0;
                    run.Frame();
                    Assert.True(Global.gameOver);
                    score = Global.score;

                    run.Type("robber7");
                    run.Press(Keys.Enter);
                    run.FramesUntil(() => Global.gameState[1] == GameState.HighScoreScreen, 100);
                    Assert.Contains(Global.highScoreScreen.scoreList, e => e.name == "robber7" && e.score == score);
                }
                // Start begins a new game at the splash, so the entry is expected to come from
                // what the first game saved. A SaveDevice is ready only after an Update that
                // follows PromptForDevice, and FileExists is false until then, hence the frames
                // before the check.
                using (GameRunner run = GameRunner.Start())
                {
                    run.Frames(3);
                    Assert.Contains(Global.highScoreScreen.scoreList, e => e.name == "robber7" && e.score == score);
                }
            });
        }

        [Fact]
        public void POrEscPausesAndEscResumes()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // P and Escape each pause and resume; while the game is paused, the cop's
                    // position stays the same over 30 frames.
                    run.Press(Keys.P);
                    Assert.Equal(GameState.Pause, Global.gameState[0]);
                    // Paused, nothing moves.
                    Vector2 cop = Global.cops[0].endPos;
                    run.Frames(30);
                    Assert.Equal(cop, Global.cops[0].endPos);
                    run.Press(Keys.P);
                    Assert.Equal(GameState.None, Global.gameState[0]);

                    run.Press(Keys.Escape);
                    Assert.Equal(GameState.Pause, Global.gameState[0]);
                    run.Press(Keys.Escape);
                    Assert.Equal(GameState.None, Global.gameState[0]);
                }
            });
        }

        [Fact]
        public void ThePauseMenuResumesInstructsRestartsAndExits()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    run.Press(Keys.P);
                    run.Press(Keys.Space);
                    Assert.Equal(GameState.None, Global.gameState[0]);

                    run.Press(Keys.P);
                    // Down then Space opens the instructions; Escape closes them back onto the
                    // pause menu, not into play.
                    run.Press(Keys.Down);
                    run.Press(Keys.Space);
                    Assert.True(Global.instructionScreenActive);
                    run.Press(Keys.Escape);
                    run.FramesUntil(() => !Global.instructionScreenActive, 100);
                    Assert.Equal(GameState.Pause, Global.gameState[0]);

                    // Two more Downs reach the restart row, which starts level 1 over: the score
                    // of 300 goes back to 0 and lives go back to 3.
                    Global.score = 300;
                    run.Press(Keys.Down);
                    run.Press(Keys.Down);
                    run.Press(Keys.Space);
                    run.Frame();
                    Assert.Equal(GameState.None, Global.gameState[0]);
                    Assert.Equal(0, Global.score);
                    Assert.Equal(3, Global.player1.lives);

                    // Up moves to the exit row, which asks in a dialogue box; Enter confirms and
                    // returns to the start screen.
                    run.Press(Keys.P);
                    run.Press(Keys.Up);
                    run.Press(Keys.Space);
                    Assert.True(Global.DialogueBoxScreenActive);
                    run.Press(Keys.Enter);
                    run.FramesUntil(() => Global.gameState[1] == GameState.StartScreen, 100);
                }
            });
        }

        [Fact]
        public void TheDemoTimerShowsInATrialCopy()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartPlaying())
                {
                    // Guide.IsTrialMode starts true, and one frame copies it into
                    // Global.isDemoMode.
                    Assert.True(Guide.IsTrialMode);
                    Assert.True(Global.isDemoMode);
                    try
                    {
                        Guide.IsTrialMode = false;
                        run.Frame();
                        Assert.False(Global.isDemoMode);
                    }
                    finally
                    {
                        Guide.IsTrialMode = true;
                    }
                }
            });
        }
    }
}
