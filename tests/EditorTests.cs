/*
 * Drives the level editor with simulated keys and mouse points, and checks its map, level number
 * and flags by reading its private fields through GameRunner.Get. Every test goes through
 * InEditor, which keeps level1.csv's text and writes it back afterwards, so a test may press S or
 * Y and still leave the file as it found it. OpenEditor reaches the editor from the start menu,
 * and Cell turns a grid cell into the mouse point over it.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cops_N_Robbers.Tests
{
    /// <summary>
    /// The level editor, opened from the start menu's second row. A cell x, y of its grid sits
    /// under the game's mouse point 148 + 24x, 84 + 24y.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// The level file beside the test binaries: the one the save tests read and InEditor
        /// restores.
        /// </summary>
        static readonly string levelOne = Path.Combine(System.AppContext.BaseDirectory, "Content", "Levels", "level1.csv");

        /// <summary>
        /// Map hands back the editor's live array, so a value kept from it changes with later
        /// edits.
        /// </summary>
        static MapPiece[,] Map { get { return GameRunner.Get<MapPiece[,]>(Global.editorScreen, "levelMap"); } }
        static int Level { get { return GameRunner.Get<int>(Global.editorScreen, "levelNum"); } }
        static bool Editor(string flag) { return GameRunner.Get<bool>(Global.editorScreen, flag); }

        static GameRunner OpenEditor()
        {
            GameRunner run = GameRunner.StartAtMenu();
            // Down moves the menu from Play game to Level Editor before Space opens it. A switch
            // first puts Transition in slot 0 and the target in slot 2, so the wait wants slot 0
            // back at None as well as slot 1 at EditorScreen.
            run.Press(Keys.Down);
            run.Press(Keys.Space);
            run.FramesUntil(() => Global.gameState[0] == GameState.None && Global.gameState[1] == GameState.EditorScreen, 100);
            // The editor waits a moment after the window becomes active before it takes input.
            run.Frames(10);
            return run;
        }

        static void Cell(GameRunner run, int x, int y)
        {
            // Cell 2, 1, for example, is pointed at 148 + 48 = 196, 84 + 24 = 108.
            run.Point(148 + 24 * x, 84 + 24 * y);
        }

        /// <summary>
        /// Runs an editor test, and puts level 1 back as it was if the test saved over it.
        /// </summary>
        static void InEditor(System.Action<GameRunner> test)
        {
            // Read before the editor opens, so the text kept is the one the test started from.
            string original = File.ReadAllText(levelOne);
            try
            {
                // The run is disposed when the lambda ends, before the finally writes the file
                // back, and the file is restored even when an assert throws.
                GameRunner.On(() => { using (GameRunner run = OpenEditor()) test(run); });
            }
            finally
            {
                File.WriteAllText(levelOne, original);
            }
        }

        [Fact]
        public void TheEditorOpensOnLevelOne()
        {
            InEditor(run =>
            {
                Assert.Equal(1, Level);
                Assert.Equal(MapPiece.Center, Map[0, 0]);
                Assert.Equal(MapPiece.Coin, Map[2, 1]);
                Assert.Equal(MapPiece.PoliceStation, Map[20, 11]);
                // A cop digit 0 in the file becomes the Cop1 piece.
                Assert.Equal(MapPiece.Cop1, Map[40, 1]);
            });
        }

        [Fact]
        public void PageUpAndDownChangeTheLevelAndStopAtOne()
        {
            InEditor(run =>
            {
                // Paging acts on a held key; PageUp is let go as soon as level 2 shows, within 30
                // frames.
                run.Hold(Keys.PageUp);
                run.FramesUntil(() => Level == 2, 30);
                run.Release(Keys.PageUp);
                run.Frame();
                // Level 2 opens the block at 14, 8 that level 1 keeps.
                Assert.Equal(MapPiece.Coin, Map[14, 8]);

                // Forty frames of PageDown end on level 1, so paging down stops there.
                run.Hold(Keys.PageDown);
                run.Frames(40);
                run.Release(Keys.PageDown);
                Assert.Equal(1, Level);
                Assert.Equal(MapPiece.Center, Map[14, 8]);
            });
        }

        [Fact]
        public void ThePaletteAndTheKeysPickTheBrush()
        {
            InEditor(run =>
            {
                // Space opens the palette; its button at index 45 is clicked at the button's own
                // position, not at a grid cell.
                Pallette pallette = GameRunner.Get<Pallette>(Global.editorScreen, "pallette");
                run.Press(Keys.Space);
                Assert.True(pallette.active);
                RegularButton2 station = GameRunner.Get<System.Collections.Generic.List<RegularButton2>>(pallette, "buttons")[45];
                run.Point(station.position.X, station.position.Y);
                run.Click();
                Assert.Equal(MapPiece.PoliceStation, Global.selectedDrawItem);
                run.Press(Keys.Escape);
                Assert.False(pallette.active);

                // A right click takes the piece under the pointer, Center, as the brush. Down from
                // Center gives CenterAloneBig, two Ups reach None, and one more Up wraps to
                // SundayDriver.
                Cell(run, 0, 0);
                run.Click(true);
                Assert.Equal(MapPiece.Center, Global.selectedDrawItem);
                run.Press(Keys.Down);
                Assert.Equal(MapPiece.CenterAloneBig, Global.selectedDrawItem);
                run.Press(Keys.Up);
                run.Press(Keys.Up);
                Assert.Equal(MapPiece.None, Global.selectedDrawItem);
                run.Press(Keys.Up);
                Assert.Equal(MapPiece.SundayDriver, Global.selectedDrawItem);
                run.Press(Keys.Back);
                Assert.Equal(MapPiece.None, Global.selectedDrawItem);
            });
        }

        [Fact]
        public void TheLeftButtonPlacesPiecesWithOneStationAndOneStart()
        {
            InEditor(run =>
            {
                // Setting Global.selectedDrawItem picks the brush without the palette; a left
                // click paints it on the pointed cell.
                Global.selectedDrawItem = MapPiece.Money;
                Cell(run, 2, 1);
                run.Click();
                Assert.Equal(MapPiece.Money, Map[2, 1]);

                Global.selectedDrawItem = MapPiece.None;
                Cell(run, 3, 1);
                run.Click();
                Assert.Equal(MapPiece.None, Map[3, 1]);

                Global.selectedDrawItem = MapPiece.PoliceStation;
                // A new station at 5, 5 clears level 1's station at 20, 11, so the map keeps a
                // single station.
                Cell(run, 5, 5);
                run.Click();
                Assert.Equal(MapPiece.PoliceStation, Map[5, 5]);
                Assert.Equal(MapPiece.None, Map[20, 11]);
                // With the station painted over, the next one erases nothing.
                Global.selectedDrawItem = MapPiece.Coin;
                run.Click();
                Global.selectedDrawItem = MapPiece.PoliceStation;
                Cell(run, 9, 5);
                run.Click();
                Assert.Equal(MapPiece.Coin, Map[5, 5]);

                // The car's start behaves the same way: placing it at 7, 4 clears the one at 1, 1.
                Global.selectedDrawItem = MapPiece.Player;
                Cell(run, 7, 4);
                run.Click();
                Assert.Equal(MapPiece.Player, Map[7, 4]);
                Assert.Equal(MapPiece.None, Map[1, 1]);
                Assert.True(Editor("madeChanges"));
            });
        }

        [Fact]
        public void DeleteClearsTheMap()
        {
            InEditor(run =>
            {
                run.Press(Keys.Delete);
                foreach (MapPiece piece in Map)
                    Assert.Equal(MapPiece.None, piece);
            });
        }

        [Fact]
        public void AGameAfterTheEditorsDeleteStillHasItsCar()
        {
            InEditor(run =>
            {
                run.Press(Keys.Delete);
                // Escape after Delete raises the unsaved-changes warning, and N leaves without
                // saving.
                run.Press(Keys.Escape);
                run.Press(Keys.N);
                run.FramesUntil(() => Global.gameState[0] == GameState.None && Global.gameState[1] == GameState.StartScreen, 100);
                run.Frames(30);
                run.Press(Keys.Up);
                run.PlayFromMenu();

                // An active car that scores on its way right shows the game did not get the
                // emptied editor map.
                Assert.True(Global.player1.active);
                run.Hold(Keys.Right);
                run.FramesUntil(() => Global.player1.startPos.X >= 3, 100);
                Assert.True(Global.score > 0);
            });
        }

        [Fact]
        public void SSavesAndTheSavedFileLoadsBackAsTheSameMap()
        {
            InEditor(run =>
            {
                Global.selectedDrawItem = MapPiece.TNT;
                Cell(run, 4, 1);
                run.Click();
                // Cloned because Map is the live array, which the reload below refills or
                // replaces.
                MapPiece[,] edited = (MapPiece[,])Map.Clone();
                run.Press(Keys.S);
                Assert.False(Editor("madeChanges"));
                Assert.Equal(MapPiece.TNT, edited[4, 1]);

                // Reloading level1 from the file and comparing it element by element with the
                // clone shows every cell was saved; the gameplay loader then reads the same file.
                Global.editorScreen.LoadDataFile("level1");
                Assert.Equal(edited, Map);
                // The game plays the saved map too.
                Global.gamePlayScreen.LoadDataFile(1);
                Assert.Equal(MapPiece.TNT, GameRunner.Map[4, 1]);
            });
        }

        [Fact]
        public void UnsavedChangesAskBeforePagingOrLeaving()
        {
            InEditor(run =>
            {
                Global.selectedDrawItem = MapPiece.Money;
                Cell(run, 2, 1);
                run.Click();
                // With an unsaved edit, twelve frames of PageUp raise the warning instead of
                // paging.
                run.Hold(Keys.PageUp);
                run.Frames(12);
                run.Release(Keys.PageUp);
                Assert.True(Editor("triggerWarning"));
                Assert.Equal(1, Level);

                // y saves level 1, then pages.
                run.Press(Keys.Y);
                Assert.Equal(2, Level);
                Assert.Contains("$", File.ReadAllLines(levelOne)[1]);

                // n drops the change, then leaves.
                Cell(run, 2, 1);
                run.Click();
                run.Press(Keys.Escape);
                Assert.True(Editor("triggerWarning"));
                run.Press(Keys.N);
                Assert.False(Editor("madeChanges"));
                run.FramesUntil(() => Global.gameState[1] == GameState.StartScreen, 100);
                Assert.DoesNotContain("$", File.ReadAllLines(levelOne.Replace("level1", "level2"))[1]);
            });
        }

        [Fact]
        public void F1TildeAndPToggleHelpNightAndTheStationRoof()
        {
            InEditor(run =>
            {
                // F1 shows and hides the help window; the tilde key and P switch on night and the
                // hidden station roof.
                InstructionWindow help = GameRunner.Get<InstructionWindow>(Global.editorScreen, "instructionWindow");
                run.Press(Keys.F1);
                Assert.True(help.active);
                run.Press(Keys.F1);
                Assert.False(help.active);
                run.Press(Keys.OemTilde);
                Assert.True(Editor("isDark"));
                run.Press(Keys.P);
                Assert.True(Editor("hidePoliceStation"));
            });
        }

        [Fact]
        public void EscGoesBackToTheStartMenu()
        {
            InEditor(run =>
            {
                // With no edits made, Escape leaves without the warning.
                run.Press(Keys.Escape);
                run.FramesUntil(() => Global.gameState[1] == GameState.StartScreen, 100);
            });
        }
    }
}
