/*
 * Checks the splash and the start menu: skipping into the title, moving the highlighted row, each
 * row's screen or dialog, the master volume and the music. Row reads the start screen's private
 * selectedItem, and PickRow presses Down until that row is highlighted and then Space; since Down
 * wraps from 6 to 0, it reaches any row. Screen changes are read from Global.gameState, whose slot
 * 0 shows a transition under way, slot 1 the screen in front and slot 2 the target.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Cops_N_Robbers.Tests
{
    /// <summary>
    /// The start menu's rows: 0 Play game, 1 Level Editor, 2 Options, 3 Instructions, 4 High Scores,
    /// 5 Credits, 6 Exit.
    /// </summary>
    public class StartScreenTests
    {
        static int Row { get { return GameRunner.Get<int>(Global.startScreen, "selectedItem"); } }

        /// <summary>
        /// Loops with no frame limit, so it relies on each Down moving the row by one.
        /// </summary>
        static void PickRow(GameRunner run, int row)
        {
            while (Row != row) run.Press(Keys.Down);
            run.Press(Keys.Space);
        }

        [Fact]
        public void SpaceSkipsTheSplashIntoTheTitle()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.Start())
                {
                    // Space on the splash starts a transition toward the start screen, which is in
                    // front after 30 frames; a second Space opens the menu's options.
                    run.Press(Keys.Space);
                    Assert.Equal(GameState.Transition, Global.gameState[0]);
                    Assert.Equal(GameState.StartScreen, Global.gameState[2]);
                    run.Frames(30);
                    Assert.Equal(GameState.StartScreen, Global.gameState[1]);
                    Assert.False(GameRunner.Get<bool>(Global.startScreen, "showOptions"));
                    run.Press(Keys.Space);
                    Assert.True(GameRunner.Get<bool>(Global.startScreen, "showOptions"));
                    // The keyboard's Space claims the menu for the first controller.
                    Assert.Equal(PlayerIndex.One, XNA_Global.masterIndex);
                }
            });
        }

        [Fact]
        public void UpAndDownMoveTheRedRowAndWrap()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartAtMenu())
                {
                    // The chosen row is the one drawn red; Up from 0 wraps to 6, and Down from 6
                    // goes back to 0.
                    Assert.Equal(0, Row);
                    run.Press(Keys.Down);
                    Assert.Equal(1, Row);
                    Assert.Equal(Color.Red, GameRunner.Get<Color[]>(Global.startScreen, "hiLiteColor")[1]);
                    run.Press(Keys.Up);
                    Assert.Equal(0, Row);
                    run.Press(Keys.Up);
                    Assert.Equal(6, Row);
                    run.Press(Keys.Down);
                    Assert.Equal(0, Row);
                }
            });
        }

        [Fact]
        public void OptionsSetTheMasterVolumeAndTheMusicFollows()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartAtMenu())
                {
                    // Row 2 turns on the master volume slider. Holding Left for 20 frames lowers
                    // it and Right for 10 frames raises it; Space leaves the slider, and the music
                    // volume is then the music level times the master value, to 3 decimals.
                    PickRow(run, 2);
                    Assert.True(GameRunner.Get<bool>(Global.startScreen, "masterVolumeActive"));
                    float volume = Global.masterVolume.UI_Value;
                    run.Hold(Keys.Left);
                    run.Frames(20);
                    run.Release(Keys.Left);
                    float lower = Global.masterVolume.UI_Value;
                    Assert.True(lower < volume);
                    run.Hold(Keys.Right);
                    run.Frames(10);
                    run.Release(Keys.Right);
                    Assert.True(Global.masterVolume.UI_Value > lower);

                    run.Press(Keys.Space);
                    Assert.False(GameRunner.Get<bool>(Global.startScreen, "masterVolumeActive"));
                    Assert.Equal(Global.music_volume * Global.masterVolume.UI_Value, MediaPlayer.Volume, 3);
                }
            });
        }

        [Fact]
        public void InstructionsOpenOverTheMenuAndClose()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartAtMenu())
                {
                    // The instructions open over the menu and take its keys, so Down leaves the
                    // row at 3. Space or Escape closes them.
                    PickRow(run, 3);
                    Assert.True(Global.instructionScreenActive);
                    run.Press(Keys.Down);
                    Assert.Equal(3, Row);
                    run.Press(Keys.Space);
                    run.FramesUntil(() => !Global.instructionScreenActive, 100);

                    PickRow(run, 3);
                    run.Press(Keys.Escape);
                    run.FramesUntil(() => !Global.instructionScreenActive, 100);
                    Assert.Equal(GameState.StartScreen, Global.gameState[1]);
                }
            });
        }

        [Fact]
        public void HighScoresShowHighestFirstAndGoBack()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartAtMenu())
                {
                    // The two entries are added lowest first; the high score screen puts 90000 at
                    // the top.
                    Global.highScoreScreen.scoreList.Add(new ScoreEntry(true) { name = "low", score = 10 });
                    Global.highScoreScreen.scoreList.Add(new ScoreEntry(true) { name = "high", score = 90000 });
                    PickRow(run, 4);
                    run.FramesUntil(() => Global.gameState[0] == GameState.None && Global.gameState[1] == GameState.HighScoreScreen, 100);
                    Assert.Equal("high", Global.highScoreScreen.scoreList[0].name);

                    run.Press(Keys.Escape);
                    run.FramesUntil(() => Global.gameState[1] == GameState.StartScreen, 100);
                }
            });
        }

        [Fact]
        public void CreditsShowAndGoBack()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartAtMenu())
                {
                    // Five more frames on the credits show the screen stays up until Space is
                    // pressed.
                    PickRow(run, 5);
                    run.FramesUntil(() => Global.gameState[0] == GameState.None && Global.gameState[1] == GameState.CreditsScreen, 100);
                    run.Frames(5);
                    Assert.Equal(GameState.CreditsScreen, Global.gameState[1]);

                    run.Press(Keys.Space);
                    run.FramesUntil(() => Global.gameState[1] == GameState.StartScreen, 100);
                }
            });
        }

        [Fact]
        public void ExitAsksThenEscCancelsAndEnterEndsTheProgram()
        {
            // Set by the Exiting handler, so the test sees whether the game really ends.
            bool exited = false;
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartAtMenu())
                {
                    run.Game.Exiting += (sender, e) => exited = true;
                    PickRow(run, 6);
                    // Exit asks first; Escape closes the dialogue box, and five frames later the
                    // game is still running and exitGame is still false.
                    Assert.True(Global.DialogueBoxScreenActive);
                    run.Press(Keys.Escape);
                    run.FramesUntil(() => !Global.DialogueBoxScreenActive, 100);
                    run.Frames(5);
                    Assert.False(exited);
                    Assert.False(Global.exitGame);

                    PickRow(run, 6);
                    // Enter confirms: exitGame is set at once, and the Exiting event follows
                    // within 100 frames.
                    run.Press(Keys.Enter);
                    Assert.True(Global.exitGame);
                    run.FramesUntil(() => exited, 100);
                }
            });
        }

        [Fact]
        public void TheStartSongPlaysAndAGameSwitchesToAGameplayTrack()
        {
            GameRunner.On(() =>
            {
                using (GameRunner run = GameRunner.StartAtMenu())
                {
                    // On the menu, the start screen's song is the active one and is playing.
                    Assert.Same(Global.music_StartScreen, MediaPlayer.Queue.ActiveSong);
                    Assert.Equal(MediaState.Playing, MediaPlayer.State);

                    // Space on row 0 starts a game; a frame after the gameplay screen is in front,
                    // songPlaying has changed and one of songList plays.
                    run.Press(Keys.Space);
                    run.FramesUntil(() => Global.gameState[1] == GameState.GamePlayScreen, 100);
                    run.Frame();
                    Assert.Equal(SongPlaying.GamePlayScreen, Global.songPlaying);
                    Assert.Contains(MediaPlayer.Queue.ActiveSong, Global.songList);

                    // P, Up and Space choose exit from the pause menu, and Enter confirms it; back
                    // on the menu, the start song plays again.
                    run.Press(Keys.P);
                    run.Press(Keys.Up);
                    run.Press(Keys.Space);
                    run.Press(Keys.Enter);
                    run.FramesUntil(() => Global.gameState[1] == GameState.StartScreen, 100);
                    run.Frame();
                    Assert.Equal(SongPlaying.StartScreen, Global.songPlaying);
                    Assert.Same(Global.music_StartScreen, MediaPlayer.Queue.ActiveSong);
                    Assert.Equal(MediaState.Playing, MediaPlayer.State);
                }
            });
        }
    }
}
