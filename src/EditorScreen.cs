/*
 * Runs a tile-based level editor: it loads a 42 by 24 grid of map pieces from a comma-separated
 * level file, lets the user paint, pick and clear cells with mouse, keyboard or gamepad, and saves
 * the grid back to disk. Update reads input each frame while the shared game state shows the
 * editor, and it changes levelMap and flags such as madeChanges and triggerWarning. Draw reads the
 * same grid to render the board, lights and side panel into an off-screen target, and returns that
 * target wrapped for the caller to show. LoadDataFile and WriteDataFile convert between grid cells
 * and one text glyph per cell, so their two tables must stay in step. The player, police station,
 * cop list and selected brush are shared with the rest of the game through Global, and Update and
 * Draw use objects made by the constructor, Initialize and LoadContent, so all three must run
 * first.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Holds the editing state for one level at a time: levelNum picks the file, and each change of
    /// level clears the grid before the next file is loaded.
    /// </summary>
    public class EditorScreen
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;
        /// <summary>
        /// Off-screen target that Draw renders into, 1408 by 720 pixels. The board background fills
        /// the viewport width less 128, and the side panel's help text and brush preview sit near x
        /// 1345 in the strip to its right.
        /// </summary>
        RenderTarget2D outputScreen;
        
        /// <summary>
        /// Wrapper that Draw returns; it is created in Initialize, and each Draw that gets past the
        /// first-load check sets its image, position, origin and scale again.
        /// </summary>
        Texture2DwithFormat results;
 
        /// <summary>
        /// Grid size in cells: 42 columns by 24 rows. At 24 pixels a cell the board spans x 136 to
        /// 1144 and y 72 to 648, and the mouse mapping, the border drawing and the file loops all
        /// assume these counts.
        /// </summary>
        private const int levelMap_MAX_X = 42;
        private const int levelMap_MAX_Y = 24;

        InstructionWindow instructionWindow;
        Pallette pallette;

        /// <summary>
        /// Counts editing frames since the last level change; holding PageUp or PageDown only
        /// changes level once it is above 9, which spaces out repeats while the key is held.
        /// </summary>
        int pagetick = 0;
        /// <summary>
        /// Pixel centre of the cell under the cursor, where Draw puts the small selector box; the
        /// start value 148, 84 is cell (0,0)'s centre, 136+12 and 72+12.
        /// </summary>
        Vector2 selectorboxPosition;
        /// <summary>
        /// Number of the level being edited; the file name is "level" plus this number, and paging
        /// down keeps it at 1 or above.
        /// </summary>
        int levelNum;

        /// <summary>
        /// Grid indexed [column, row], so levelMap[x, y] with x below 42 and y below 24. Every loop
        /// walks rows in the outer loop and columns in the inner one, which matches the file's one
        /// line per row.
        /// </summary>
        private MapPiece[,] levelMap;
        /// <summary>
        /// Frame of the money sign animation; it steps once per editing update and wraps at the
        /// sign's frame count, and Draw uses it for both the board and the brush preview.
        /// </summary>
        private int moneyFrame;
        /// <summary>
        /// Reset to zero and counted again from coin cells on every Draw.
        /// </summary>
        private int totalCoins;

        private bool isDark;
        /// <summary>
        /// Brightness of the street light glow in the dark view, moving between 0.85 and 1.0;
        /// lightWaverDir says whether it is currently rising, and Draw turns the value into the
        /// glow's alpha.
        /// </summary>
        private float lightWaver;
        private bool lightWaverDir;
        /// <summary>
        /// When set, Draw shows only a 22 by 33 pixel top-left part of the police station image
        /// instead of the whole image.
        /// </summary>
        private bool hidePoliceStation; 
        /// <summary>
        /// Pixel centres of the street lights found during the current Draw; the list is cleared at
        /// the start of each Draw and read later in the same call for the additive glow pass.
        /// </summary>
        List<Vector2> glowSpots;

        /// <summary>
        /// While true, Update shows the save prompt instead of editing and acts only on Y/A or N/B,
        /// and Draw puts the warning box over everything.
        /// </summary>
        private bool triggerWarning;
        /// <summary>
        /// Which request raised the save prompt (Escape, Delete, PageUp or PageDown); once the
        /// prompt is answered, Update carries out this request.
        /// </summary>
        private Keys triggerWarningKeyHit;
        /// <summary>
        /// Set by any paint or by clearing the grid, and cleared by saving or by answering the
        /// prompt. While it is set, leaving the editor, clearing the grid or changing level goes
        /// through the prompt first.
        /// </summary>
        private bool madeChanges;
        /// <summary>
        /// Seconds left before input is handled again after the window regains focus.
        /// </summary>
        private float returnToActivityTimer;

        /// <summary>
        /// Takes the device manager and the content manager from Global, so both must be set before
        /// the editor is constructed.
        /// </summary>
        public EditorScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;
        }
        
        /// <summary>
        /// Creates the render target, the result wrapper, an all-None grid and the glow list, and
        /// starts with no unsaved changes and no prompt.
        /// </summary>
        public void Initialize()
        {
            // The target carries a 24-bit depth buffer and uses the back buffer's colour format.
            outputScreen = new RenderTarget2D(graphics.GraphicsDevice,
                1408, 720,
                false,
                graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                DepthFormat.Depth24);
            results = new Texture2DwithFormat(graphics, true);

            levelMap = new MapPiece[levelMap_MAX_X, levelMap_MAX_Y];

            for (int i = 0; i < levelMap_MAX_Y; i++)
            {
                for (int j = 0; j < levelMap_MAX_X; j++)
                {
                  levelMap[j, i] = MapPiece.None;
                }
            }

            glowSpots = new List<Vector2>();

            madeChanges = false;
            triggerWarning = false;
        }

        /// <summary>
        /// Sets up what Update and Draw use for text and overlays: the shared sprite batch, the
        /// editor font stored in Global, the help window, the pallette, the starting cursor and the
        /// first money frame.
        /// </summary>
        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;
            
            Global.editorFont = Content.Load<SpriteFont>("EditorFont");

            instructionWindow = new InstructionWindow();
            pallette = new Pallette();
            selectorboxPosition = new Vector2(148.0f, 84.0f);
            moneyFrame = 0;
        }

        /// <summary>
        /// Puts a cop on the grid and also adds a matching GameObject to Global.cops. imageRef is
        /// reduced mod 5, so file digits 0 to 4 and 5 to 9 give the same five cops: digit 7 gives 7
        /// % 5 = 2, the piece Cop1 plus 2, and the texture crp3.
        /// </summary>
        public void AddCop(int x, int y, int imageRef)
        {
            // The cop's MapPiece is Cop1 plus the offset.
            levelMap[x, y] = (MapPiece)((int)MapPiece.Cop1 + (imageRef % 5));
            GameObject tmpCop = new GameObject();
            tmpCop.image = Content.Load<Texture2D>("Cars//crp" + ((imageRef % 5) + 1));
            // The start, begin and end positions are cell coordinates, not pixels, in the same way
            // as the player's.
            tmpCop.startPoint = new Vector2(x, y);
            tmpCop.startPos = new Vector2(x, y);
            tmpCop.endPos = new Vector2(x, y);
            tmpCop.rotation = 0.0f;
            tmpCop.speed = 0.17f;
            // Each call appends to Global.cops; this method does not clear the list.
            Global.cops.Add(tmpCop);
        }

        /// <summary>
        /// Fills levelMap from Content/Levels/&lt;name&gt;.csv, one file line per row and one
        /// delimited value per column. Each value is compared as a whole string, so a cell must
        /// hold exactly one known glyph. A value that matches nothing leaves its cell as it was but
        /// still uses up a column, and since callers clear the grid first such cells end up None.
        /// Player and cop cells also update Global.player1 and Global.cops, and a missing or
        /// unreadable file loads nothing.
        /// </summary>
        public void LoadDataFile(string lvlFileName)
        {
            int x = 0;
            int y = 0;

            // Commas, full stops, colons and tabs all split cells, so none of these can be a cell
            // value; WriteDataFile writes only commas.
            char[] deliniators = new char[] { ',', '.', ':', '\t' };
 
            string filename = string.Format(@"Content/Levels/{0}.csv", lvlFileName);
            // A null result means opening or reading the file failed, and the grid is then left
            // untouched.
            string[] lines = File_ReadAllLines(filename);
           
            if (lines != null)
            {
                foreach (string line in lines)
                {
                    // Lines after row 23 are ignored, and a short file leaves the remaining rows
                    // as they were.
                    if (y >= levelMap_MAX_Y)
                        break;
                    var temp = line.Split(deliniators);

                    foreach (string value in temp)
                    {
                        // Values after column 41 on a line are dropped, and a row with fewer
                        // values leaves its later cells unchanged.
                        if (x >= levelMap_MAX_X)
                            break;

                        // An empty cell is a single space, the glyph WriteDataFile writes for
                        // None.
                        if (value == " ")
                            levelMap[x, y] = MapPiece.None;
                        if (value == "╬")
                            levelMap[x, y] = MapPiece.Center;
                        if (value == "Θ")
                            levelMap[x, y] = MapPiece.CenterAloneBig;
                        if (value == "∙")
                            levelMap[x, y] = MapPiece.CenterAloneSmall;
                        if (value == "╠")
                            levelMap[x, y] = MapPiece.VerticalRight;
                        if (value == "╣")
                            levelMap[x, y] = MapPiece.VerticalLeft;
                        if (value == "╦")
                            levelMap[x, y] = MapPiece.HorizontalBottom;
                        if (value == "╩")
                            levelMap[x, y] = MapPiece.HorizontalTop;
                        if (value == "╔")
                            levelMap[x, y] = MapPiece.TopRight;
                        if (value == "╗")
                            levelMap[x, y] = MapPiece.TopLeft;
                        if (value == "╚")
                            levelMap[x, y] = MapPiece.BottomRight;
                        if (value == "╝")
                            levelMap[x, y] = MapPiece.BottomLeft;
                        // Four corner kinds each accept two glyphs when read, but WriteDataFile
                        // writes back only the first glyph of each pair, so loading and saving a
                        // file can change these characters while keeping the same pieces.
                        if ((value == "╘") || (value == "╙"))
                            levelMap[x, y] = MapPiece.CornerTopRight;
                        if ((value == "╛") || (value == "╜"))
                            levelMap[x, y] = MapPiece.CornerTopLeft;
                        if ((value == "╕") || (value == "╖"))
                            levelMap[x, y] = MapPiece.CornerBottomLeft;
                        if ((value == "╒") || (value == "╓"))
                            levelMap[x, y] = MapPiece.CornerBottomRight;
                        if (value == "╧")
                            levelMap[x, y] = MapPiece.JunctionUp;
                        if (value == "╤")
                            levelMap[x, y] = MapPiece.JunctionDown;
                        if (value == "╢")
                            levelMap[x, y] = MapPiece.JunctionLeft;
                        if (value == "╟")
                            levelMap[x, y] = MapPiece.JunctionRight;
                        if (value == "┌")
                            levelMap[x, y] = MapPiece.SingleCornerTopLeft;
                        if (value == "┐")
                            levelMap[x, y] = MapPiece.SingleCornerTopRight;
                        if (value == "└")
                            levelMap[x, y] = MapPiece.SingleCornerBottomLeft;
                        if (value == "┘")
                            levelMap[x, y] = MapPiece.SingleCornerBottomRight;
                        if (value == "│")
                            levelMap[x, y] = MapPiece.SingleWallVertical;
                        if (value == "─")
                            levelMap[x, y] = MapPiece.SingleWallHorizontal;
                        if (value == "┼")
                            levelMap[x, y] = MapPiece.SingleCross;
                        if (value == "┬")
                            levelMap[x, y] = MapPiece.SingleTDown;
                        if (value == "┴")
                            levelMap[x, y] = MapPiece.SingleTUp;
                        if (value == "├")
                            levelMap[x, y] = MapPiece.SingleTRight;
                        if (value == "┤")
                            levelMap[x, y] = MapPiece.SingleTLeft;
                        if (value == "↑")
                            levelMap[x, y] = MapPiece.SingleEndCapUp;
                        if (value == "↓")
                            levelMap[x, y] = MapPiece.SingleEndCapDown;
                        if (value == "←")
                            levelMap[x, y] = MapPiece.SingleEndCapLeft;
                        if (value == "→")
                            levelMap[x, y] = MapPiece.SingleEndCapRight;
                        if (value == "$")
                            levelMap[x, y] = MapPiece.Money;
                        if (value == "c")
                            levelMap[x, y] = MapPiece.Coin;
                        if (value == "L")
                            levelMap[x, y] = MapPiece.StreetLight;
                        // Underscore is a second spelling of an empty cell; it is not written
                        // back.
                        if (value == "_")
                            levelMap[x, y] = MapPiece.None;
                        if (value == "P")
                            levelMap[x, y] = MapPiece.PoliceStation;
                        if (value == "d")
                            levelMap[x, y] = MapPiece.TNT;
                        // The player start sets the grid cell and places Global.player1's start,
                        // begin and end cell at (x, y) with no rotation. If a file holds several
                        // starts, all of them stay in the grid and player1 keeps the last one
                        // read.
                        if (value == "s")
                        {
                            levelMap[x, y] = MapPiece.Player;
                            Global.player1.startPoint = new Vector2(x, y);
                            Global.player1.startPos = new Vector2(x, y);
                            Global.player1.endPos = new Vector2(x, y);
                            Global.player1.rotation = 0.0f;
                        }
                        // Digits create cops through AddCop, which sets the grid cell itself.
                        if (value == "0")
                            AddCop(x, y, 0);
                        if (value == "1")
                            AddCop(x, y, 1);
                        if (value == "2")
                            AddCop(x, y, 2);
                        if (value == "3")
                            AddCop(x, y, 3);
                        if (value == "4")
                            AddCop(x, y, 4);
                        if (value == "5")
                            AddCop(x, y, 5);
                        if (value == "6")
                            AddCop(x, y, 6);
                        if (value == "7")
                            AddCop(x, y, 7);
                        if (value == "8")
                            AddCop(x, y, 8);
                        if (value == "9")
                            AddCop(x, y, 9);
                        if (value == "∞")
                            levelMap[x, y] = MapPiece.SundayDriver;
                       
                        // x advances for every value, matched or not, so each value stays in line
                        // with its column.
                        x++;
                    }

                    y++;
                    x = 0;
                }
            }
        }

        /// <summary>
        /// Reads a content file line by line through TitleContainer.OpenStream. Any exception, such
        /// as a missing level file, makes it return null instead of a partial array, and an empty
        /// file gives an empty array.
        /// </summary>
        public string [] File_ReadAllLines(string path)
        {
            List<string> lines = new List<string>();
            try
            {
                using (Stream stream = TitleContainer.OpenStream(path))
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    string line = streamReader.ReadLine();

                    while (line != null)
                    {
                        lines.Add(line);
                        line = streamReader.ReadLine();
                    }
                }
            }
            catch
            {
                return null;
            }

            return lines.ToArray();
        }

        public void UnloadContent()
        {

        }

        /// <summary>
        /// Runs once per frame. It first handles entry into the editor, then returns unless the
        /// editor is the current state and the window has had focus long enough. After that, one of
        /// three modes handles input: an open overlay (help or pallette), the save prompt, or
        /// normal editing, which paints cells, changes the brush, pages through levels, saves, and
        /// animates the lights and the money sign.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Entry is detected while gameState[0] is Transition and gameState[2] is EditorScreen.
            // Level 1 is loaded only the first time, because editor1stLoad is cleared then, and
            // until that happens Draw returns a blank screen.
            if ((Global.gameState[0] == GameState.Transition) &&
                (Global.gameState[2] == GameState.EditorScreen))
            {
                    if (Global.editor1stLoad)
                    {
                        levelNum = 1;
                        LoadDataFile("level" + levelNum);
                        Global.editor1stLoad = false;
                    }
            }

            // Everything below runs only while gameState[1] is EditorScreen.
            if (Global.gameState[1] != GameState.EditorScreen)
            {
                return;
            }

            // temporary return to activity timer
            if (!Global.windowActive)
            {
                // While the window is inactive the timer is held at 0.1 s and nothing else runs.
                // Once the window is active again the timer counts down by frame time, so input
                // resumes after roughly six frames at 60 fps.
                returnToActivityTimer = 0.1f;
                return;
            }
            else if (returnToActivityTimer > 0.0f)
            {
                // The clamp stops the count at zero so that the else-if is false on the next
                // frame; the frame that reaches zero still returns.
                returnToActivityTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (returnToActivityTimer < 0.0f)
                    returnToActivityTimer = 0.0f;

                return;
            }

            // F1 or the master pad's Start toggles the help window. This toggle and the pallette
            // toggle below are checked in every mode, including while the save prompt is shown.
            if ((XNA_Global.keyHitOnce(Keys.F1) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Start)))
            {
                if (instructionWindow.active)
                    instructionWindow.active = false;
                else
                    instructionWindow.active = true;
            }

            // Space or Y toggles the pallette.
            if ((XNA_Global.keyHitOnce(Keys.Space) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Y)))
            {
                if (pallette.active)
                    pallette.active = false;
                else
                    pallette.active = true;
            }

            
            // The pallette updates only while it is open, and it runs before the mode checks, so
            // it also updates on the frame it was opened.
            if (pallette.active)
                pallette.Update(gameTime);
            

            // Escape closes both overlays at once. In both overlay cases the previous keyboard and
            // mouse states are set equal to the current ones, so a comparison of the two made
            // after this point finds no new press. Grid editing and level changes are skipped
            // while any overlay is open.
            if (((instructionWindow.active) || (pallette.active)) && (XNA_Global.keyHitOnce(Keys.Escape)))
            {
                instructionWindow.active = false;
                pallette.active = false;
                XNA_Global.kbsPrev = XNA_Global.kbs;
                XNA_Global.msPrev = XNA_Global.ms;
            }
            else if ((instructionWindow.active) || (pallette.active))
            {
                XNA_Global.kbsPrev = XNA_Global.kbs;
                XNA_Global.msPrev = XNA_Global.ms;
            }
            else if (triggerWarning)
            {
                // Y or A saves the current level under its present number, then dismisses the
                // prompt and carries out the stored request with no changes left pending.
                if ((XNA_Global.keyHitOnce(Keys.Y) ||
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                {
                    WriteDataFile("level" + levelNum);
                    madeChanges = false;
                    triggerWarning = false;
                    if (triggerWarningKeyHit == Keys.PageUp)
                    { 
                        levelNum++;
                        for (int i = 0; i < levelMap_MAX_Y; i++)
                        {
                            for (int j = 0; j < levelMap_MAX_X; j++)
                            {
                                levelMap[j, i] = MapPiece.None;
                            }
                        }
                        // Station and player flags are turned off because Draw turns them on again
                        // only for pieces it finds in the grid; clearing first also means a level
                        // number with no file shows as an empty grid.
                        Global.policeStation.active = false;
                        Global.player1.active = false;
                        LoadDataFile("level" + levelNum);
                    }
                    if (triggerWarningKeyHit == Keys.PageDown)
                    {
                        levelNum--;
                        // At level 1 the number stays 1 and nothing is reloaded, so the current
                        // grid stays on screen with madeChanges cleared.
                        if (levelNum < 1)
                            levelNum = 1;
                        else
                        {
                            for (int i = 0; i < levelMap_MAX_Y; i++)
                            {
                                for (int j = 0; j < levelMap_MAX_X; j++)
                                {
                                    levelMap[j, i] = MapPiece.None;
                                }
                            }
                            Global.policeStation.active = false;
                            Global.player1.active = false;
                            LoadDataFile("level" + levelNum);
                        }
                    }
                    // Delete clears the grid without loading a file; unlike Delete in editing
                    // mode, madeChanges stays false afterwards.
                    if (triggerWarningKeyHit == Keys.Delete)
                    {
                        for (int i = 0; i < levelMap_MAX_Y; i++)
                        {
                            for (int j = 0; j < levelMap_MAX_X; j++)
                            {
                                levelMap[j, i] = MapPiece.None;
                            }
                        }
                        Global.policeStation.active = false;
                        Global.player1.active = false;
                    }
                    // Escape leaves the editor by setting the same two gameState slots that the
                    // top of Update checks on entry, here pointing at StartScreen, and returns at
                    // once.
                    if (triggerWarningKeyHit == Keys.Escape)
                    {
                        Global.gameState[0] = GameState.Transition;
                        Global.gameState[2] = GameState.StartScreen;
                        return;
                    }
                }

                // N or B carries out the same four requests as Y/A but without writing the file,
                // so the edits are lost.
                if ((XNA_Global.keyHitOnce(Keys.N) || 
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.B)))
                {
                    madeChanges = false;
                    triggerWarning = false;
                    if (triggerWarningKeyHit == Keys.PageUp)
                    {
                        levelNum++;
                        for (int i = 0; i < levelMap_MAX_Y; i++)
                        {
                            for (int j = 0; j < levelMap_MAX_X; j++)
                            {
                                levelMap[j, i] = MapPiece.None;
                            }
                        }
                        Global.policeStation.active = false;
                        Global.player1.active = false;
                        LoadDataFile("level" + levelNum);
                    }
                    if (triggerWarningKeyHit == Keys.PageDown)
                    {
                        levelNum--;
                        if (levelNum < 1)
                            levelNum = 1;
                        else
                        {
                            for (int i = 0; i < levelMap_MAX_Y; i++)
                            {
                                for (int j = 0; j < levelMap_MAX_X; j++)
                                {
                                    levelMap[j, i] = MapPiece.None;
                                }
                            }
                            Global.policeStation.active = false;
                            Global.player1.active = false;
                            LoadDataFile("level" + levelNum);
                        }
                    }
                    if (triggerWarningKeyHit == Keys.Delete)
                    {
                        for (int i = 0; i < levelMap_MAX_Y; i++)
                        {
                            for (int j = 0; j < levelMap_MAX_X; j++)
                            {
                                levelMap[j, i] = MapPiece.None;
                            }
                        }
                        Global.policeStation.active = false;
                        Global.player1.active = false;
                    }
                    if (triggerWarningKeyHit == Keys.Escape)
                    {
                        Global.gameState[0] = GameState.Transition;
                        Global.gameState[2] = GameState.StartScreen;
                        return;
                    }
                }
            }
            else
            {
                // Normal editing. Back or Escape leaves at once when there is nothing unsaved;
                // otherwise it stores Escape and raises the prompt.
                if ((XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Back) || (XNA_Global.keyHitOnce(Keys.Escape))))
                {
                    if (madeChanges)
                    {
                        triggerWarningKeyHit = Keys.Escape;
                        triggerWarning = true;
                    }
                    else
                    {
                        Global.gameState[0] = GameState.Transition;
                        Global.gameState[2] = GameState.StartScreen;
                        return;
                    }
                }

                // The cursor is handled only while the mouse is inside the board's border, 124 to
                // 1156 across and 60 to 660 down, which is the grid's 136 to 1144 by 72 to 648
                // with 12 pixels added on each side.
                if ((Global.mousePos.X > 124.0f) && (Global.mousePos.X < 1156.0f) &&
                    (Global.mousePos.Y > 60.0f) && (Global.mousePos.Y < 660.0f))
                {
                    // Column and row from pixels: the terms reduce to (mouse - 136) / 24 and
                    // (mouse - 72) / 24. Mouse x 200 gives 64 / 24 = 2.67, truncated to column 2.
                    // In the 12-pixel border margin the result can be 42 across or 24 down, which
                    // the clamp below brings back to 41 or 23.
                    int x = (int)((Global.mousePos.X - 148.0f + 12.0f) / 24.0f);
                    int y = (int)((Global.mousePos.Y - 84.0f + 12.0f) / 24.0f);

                    x = MathHelper.Clamp(x, 0, 41);
                    y = MathHelper.Clamp(y, 0, 23);
                    // The box goes to the cell centre, 136 + 24x + 12 across and 72 + 24y + 12
                    // down, the same formula Draw uses for tiles.
                    selectorboxPosition = new Vector2(136 + (24 * x) + 12, 72 + (24 * y) + 12);

                    // Painting checks whether the button is held, not whether it was just pressed,
                    // so dragging paints every cell the cursor crosses; the pad's A button works
                    // the same way.
                    if ((XNA_Global.ms.LeftButton == ButtonState.Pressed) ||
                         (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.A)))
                    {
                        // only allow one police station per level
                        if (Global.selectedDrawItem == MapPiece.PoliceStation)
                        {
                            // Before painting a new station, the old one is erased. Its cell is
                            // recovered from the pixel position Draw gave it. Draw sets that
                            // position at 136 + 24j - 2 and 72 + 24i - 12, so it is reversed here
                            // with offsets 134 and 60: (24j + 134 - 134)/24 = j. The position is
                            // only Draw's while a station has been drawn, and the cell is only
                            // erased while it still holds that station.
                            int tempX = (int)((Global.policeStation.startPos.X - 134.0f) / 24);
                            int tempY = (int)((Global.policeStation.startPos.Y - 60.0f) / 24);

                            if (Global.policeStation.active && levelMap[tempX, tempY] == MapPiece.PoliceStation)
                                levelMap[tempX, tempY] = MapPiece.None;
                        }

                        if (Global.selectedDrawItem == MapPiece.Player)
                        {
                            // Only one player start is kept: the previous start cell is cleared,
                            // if it still holds the start, and startPoint moves to the painted cell.
                            if (levelMap[(int)Global.player1.startPoint.X, (int)Global.player1.startPoint.Y] == MapPiece.Player)
                                levelMap[(int)Global.player1.startPoint.X, (int)Global.player1.startPoint.Y] = MapPiece.None;
                            Global.player1.startPoint.X = x;
                            Global.player1.startPoint.Y = y;
                        }
                        // Writing the brush marks the level as changed even if the cell already
                        // held that piece, and painting None erases a cell.
                        levelMap[x, y] = Global.selectedDrawItem;
                        madeChanges = true;
                    }

                    // Right click or B takes the piece under the cursor as the new brush.
                    if (XNA_Global.mouseRightButtonHitOnce() || 
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.B))
                        Global.selectedDrawItem = levelMap[x, y];
                }

                // Up and Down step the brush through MapPiece in numeric order, one step per
                // press.
                if (XNA_Global.keyHitOnce(Keys.Up) ||
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadUp))
                    Global.selectedDrawItem--;
                if (XNA_Global.keyHitOnce(Keys.Down) ||
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadDown))
                    Global.selectedDrawItem++;

                // The brush cycles through the enum. Stepping below None wraps to SundayDriver, and
                // stepping above SundayDriver wraps to None.
                if (Global.selectedDrawItem < MapPiece.None)
                    Global.selectedDrawItem = MapPiece.SundayDriver;
                if (Global.selectedDrawItem > MapPiece.SundayDriver)
                    Global.selectedDrawItem = MapPiece.None;

                // Backspace resets the brush to None, which turns painting into erasing.
                if (XNA_Global.keyHitOnce(Keys.Back))
                    Global.selectedDrawItem = MapPiece.None;

                // Delete clears the whole level, or raises the prompt if there are unsaved
                // changes. After a direct clear madeChanges is set, so the empty grid counts as an
                // edit waiting to be saved.
                if (XNA_Global.keyHitOnce(Keys.Delete))
                {
                    if (madeChanges)
                    {
                        triggerWarningKeyHit = Keys.Delete;
                        triggerWarning = true;
                    }
                    else
                    {
                        for (int i = 0; i < levelMap_MAX_Y; i++)
                        {
                            for (int j = 0; j < levelMap_MAX_X; j++)
                            {
                                levelMap[j, i] = MapPiece.None;
                            }
                        }
                        Global.policeStation.active = false;
                        Global.player1.active = false;
                        madeChanges = true;
                    }
                }
                // pagetick grows on every editing frame and is reset only when a page change
                // actually loads a level, so a page key pressed while it is already above 9 acts
                // on the first frame.
                pagetick++;
                // Paging reads whether the key is held, not whether it was just pressed. With
                // pagetick reset to 0 after each change, a held key changes level on every tenth
                // frame, about 0.17 s at 60 fps.
                if (((XNA_Global.kbs.IsKeyDown(Keys.PageUp)) ||
                    (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.RightShoulder)))
                    && (pagetick > 9))
                {
                    // With unsaved changes the level is not changed; PageUp is stored and the
                    // prompt takes over from the next frame.
                    if (madeChanges)
                    {
                        triggerWarningKeyHit = Keys.PageUp;
                        triggerWarning = true;
                    }
                    else
                    {
                        levelNum++;
                        for (int i = 0; i < levelMap_MAX_Y; i++)
                        {
                            for (int j = 0; j < levelMap_MAX_X; j++)
                            {
                                levelMap[j, i] = MapPiece.None;
                            }
                        }
                        Global.policeStation.active = false;
                        Global.player1.active = false;
                        LoadDataFile("level" + levelNum);
                        pagetick = 0;
                    }
                }
                // PageDown mirrors PageUp; at level 1 nothing is loaded and pagetick keeps
                // growing.
                if (((XNA_Global.kbs.IsKeyDown(Keys.PageDown)) ||
                        (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.LeftShoulder)))
                        && (pagetick > 9))
                {
                    if (madeChanges)
                    {
                        triggerWarningKeyHit = Keys.PageDown;
                        triggerWarning = true;
                    }
                    else
                    {
                        levelNum--;
                        if (levelNum < 1)
                            levelNum = 1;
                        else
                        {
                            for (int i = 0; i < levelMap_MAX_Y; i++)
                            {
                                for (int j = 0; j < levelMap_MAX_X; j++)
                                {
                                    levelMap[j, i] = MapPiece.None;
                                }
                            }
                            Global.policeStation.active = false;
                            Global.player1.active = false;
                            LoadDataFile("level" + levelNum);
                            pagetick = 0;
                        }
                    }
                }

                // S or X saves the grid to level<levelNum>.csv and clears madeChanges; the file is
                // written even when nothing changed.
                if ((XNA_Global.keyHitOnce(Keys.S) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.X)))
                {
                    WriteDataFile("level" + levelNum);
                    madeChanges = false;
                }

                // Tilde or DPad right toggles the dark view, which Draw shows as a translucent
                // overlay with glowing street lights.
                if ((XNA_Global.keyHitOnce(Keys.OemTilde) ||
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadRight)))
                {
                       if (isDark)
                        isDark = false;
                     else
                        isDark = true;
                }

                // P or DPad left toggles the cropped drawing of the police station.
                if ((XNA_Global.keyHitOnce(Keys.P) ||
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadLeft)))
                {
                    if (hidePoliceStation)
                        hidePoliceStation = false;
                    else
                        hidePoliceStation = true;
                }

                // The money animation moves one frame per editing update, so it stays still while
                // an overlay or the prompt is open.
                moneyFrame++;
                if (moneyFrame >= Global.moneySign.FrameCount())
                {
                    moneyFrame = 0;
                }

                // The glow brightens by 0.01 per update and dims by 0.005, turning around at 1.0
                // and 0.85. Starting from 0.85 it takes 15 updates to reach 1.0 and 30 to fall
                // back, a cycle of 45 updates.
                if (lightWaverDir)
                    lightWaver += 0.01f;
                else
                    lightWaver -= 0.005f;

                if (lightWaver > 1.0f)
                {
                    lightWaver = 1.0f;
                    lightWaverDir = false;
                }

                if (lightWaver < 0.85f)
                {
                    lightWaver = 0.85f;
                    lightWaverDir = true;
                }
            }
        }

        /// <summary>
        /// Builds one text line per grid row, with one glyph per cell and commas between cells (42
        /// values and 41 commas per line), and writes the 24 lines as
        /// Content/Levels/&lt;filename&gt;.csv. The glyphs are the ones LoadDataFile reads, so
        /// saving and then loading gives back the pieces listed here.
        /// </summary>
        public void WriteDataFile(string filename)
        {
           List<string> lines = new List<string>();

           string[] lines2;
   
           for (int i = 0; i < levelMap_MAX_Y; i++)
           {
               string row = "";

               for (int j = 0; j < levelMap_MAX_X; j++)
               {
                   // A new MapPiece needs its glyph added here and in LoadDataFile; a piece
                   // missing from this switch is written as an empty value that still takes up a
                   // column.
                   switch (levelMap[j, i])
                   {
                       case MapPiece.None:
                           row += " ";
                           break;
                       case MapPiece.Center:
                           row += "╬";
                           break;
                       case MapPiece.CenterAloneBig:
                           row += "Θ";
                           break;
                       case MapPiece.CenterAloneSmall:
                           row += "∙";
                           break;
                       case MapPiece.VerticalRight:
                           row += "╠";
                           break;
                       case MapPiece.VerticalLeft:
                           row += "╣";
                           break;
                       case MapPiece.HorizontalBottom:
                           row += "╦";
                           break;
                       case MapPiece.HorizontalTop:
                           row += "╩";
                           break;
                       case MapPiece.TopRight:
                           row += "╔";
                           break;
                       case MapPiece.TopLeft:
                           row += "╗";
                           break;
                       case MapPiece.BottomRight:
                           row += "╚";
                           break;
                       case MapPiece.BottomLeft:
                           row += "╝";
                           break;
                       case MapPiece.CornerTopRight:
                           row += "╘";
                           break;
                       case MapPiece.CornerTopLeft:
                           row += "╛";
                           break;
                       case MapPiece.CornerBottomLeft:
                           row += "╕";
                           break;
                       case MapPiece.CornerBottomRight:
                           row += "╒";
                           break;
                       case MapPiece.JunctionUp:
                           row += "╧";
                           break;
                       case MapPiece.JunctionDown:
                           row += "╤";
                           break;
                       case MapPiece.JunctionLeft:
                           row += "╢";
                           break;
                       case MapPiece.JunctionRight:
                           row += "╟";
                           break;
                       case MapPiece.SingleCornerTopLeft:
                           row += "┌";
                           break;
                       case MapPiece.SingleCornerTopRight:
                           row += "┐";
                           break;
                       case MapPiece.SingleCornerBottomLeft:
                           row += "└";
                           break;
                       case MapPiece.SingleCornerBottomRight:
                           row += "┘";
                           break;
                       case MapPiece.SingleWallVertical:
                           row += "│";
                           break;
                       case MapPiece.SingleWallHorizontal:
                           row += "─";
                           break;
                       case MapPiece.SingleCross:
                           row += "┼";
                           break;
                       case MapPiece.SingleEndCapUp:
                           row += "↑";
                           break;
                       case MapPiece.SingleEndCapDown:
                           row += "↓";
                           break;
                       case MapPiece.SingleEndCapLeft:
                           row += "←";
                           break;
                       case MapPiece.SingleEndCapRight:
                           row += "→";
                           break;
                       case MapPiece.SingleTUp:
                           row += "┴";
                           break;
                       case MapPiece.SingleTDown:
                           row += "┬";
                           break;
                       case MapPiece.SingleTLeft:
                           row += "┤";
                           break;
                       case MapPiece.SingleTRight:
                           row += "├";
                           break;
                       case MapPiece.Money:
                           row += "$";
                           break;
                       case MapPiece.Coin:
                           row += "c";
                           break;
                       case MapPiece.StreetLight:
                           row += "L";
                           break;
                       case MapPiece.PoliceStation:
                           row += "P";
                           break;
                       case MapPiece.TNT:
                           row += "d";
                           break;
                       case MapPiece.Player:
                           row += "s";
                           break;
                       // Cops are written as digits 0 to 4, and on load AddCop turns them back
                       // into the same pieces and also adds them to Global.cops.
                       case MapPiece.Cop1:
                           row += "0";
                           break;
                       case MapPiece.Cop2:
                           row += "1";
                           break;
                       case MapPiece.Cop3:
                           row += "2";
                           break;
                       case MapPiece.Cop4:
                           row += "3";
                           break;
                       case MapPiece.Cop5:
                           row += "4";
                           break;
                       case MapPiece.SundayDriver:
                           row += "∞";
                           break;
                   }

                    // Do not allow comma if at end of row
                    if (j < levelMap_MAX_X - 1)
                        row += ",";
                }
               lines.Add(row);
           }

           lines2 = lines.ToArray();
           // Written beside the program, where TitleContainer reads the levels from.
           File.WriteAllLines(Path.Combine(AppContext.BaseDirectory, "Content", "Levels", filename + ".csv"), lines2);
        }

        /// <summary>
        /// Renders the editor into outputScreen in several sprite batches: the board border and
        /// tiles with the darkness overlay, then the police station, then additive light glows,
        /// then the side panel, the cursor box, the overlays and the save prompt. It also writes to
        /// Global: the police station's position and active flag and the player's positions and
        /// active flag are set here from the grid, and Update reads them. It ends by returning
        /// rendering to the back buffer and handing back results scaled by Global.scale.
        /// </summary>
        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            // Before the first level load there is nothing to show, so a shared blank screen is
            // returned and no rendering happens.
            if (Global.editor1stLoad)
            {
                return Global.blankScreen;
            }

            // ***************************************************************************************
            // 1st render all objects with depths to an output screen by setting render target
            // ***************************************************************************************
            glowSpots.Clear();

            // All drawing below goes to outputScreen until the render target is reset near the
            // end.
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };

            // Clear with only a colour also resets depth and stencil, so the board starts as
            // opaque black with a fresh depth buffer.
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);
            graphics.GraphicsDevice.Clear(Color.Black);

            // Immediate mode draws each sprite as it is submitted, so within a batch later draws
            // sit on top of earlier ones in code order.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            //****************************************************************************************

            // ***********************************************
            //  Draw level
            // ***********************************************
            spriteBatch.Draw(Global.level, new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width - 128, graphics.GraphicsDevice.Viewport.Height), Color.White);

            // Corners of level  
            spriteBatch.Draw(Global.innerCorner, new Vector2(124.0f, 60.0f), null, Color.White, -MathHelper.Pi / 2.0f, new Vector2(Global.innerCorner.Width / 2.0f, Global.innerCorner.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);

            // Border pieces sit 12 pixels outside the grid: the top row at y 60, the sides at x
            // 124 and 1156 and the bottom at y 660, each drawn at half scale with a rotation
            // chosen per side.
            for (int i = 0; i < levelMap_MAX_X; i++)
                spriteBatch.Draw(Global.outerHorizontal, new Vector2(136 + 24 * i + 12, 60.0f), null, Color.White, 0, new Vector2(Global.outerHorizontal.Width / 2.0f, Global.outerHorizontal.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);
            
            spriteBatch.Draw(Global.innerCorner, new Vector2(1156.0f, 60.0f), null, Color.White, 0, new Vector2(Global.innerCorner.Width / 2.0f, Global.innerCorner.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);

            // Each of the 24 rows gets a left and a right edge piece at the row's centre height,
            // 72 + 24i + 12.
            for (int i = 0; i < levelMap_MAX_Y; i++)
            {
                spriteBatch.Draw(Global.outerVertical, new Vector2(124.0f, 72 + 24 * i + 12), null, Color.White, MathHelper.Pi, new Vector2(Global.outerVertical.Width / 2.0f, Global.outerVertical.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(Global.outerVertical, new Vector2(1156.0f, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.outerVertical.Width / 2.0f, Global.outerVertical.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);
            }
            
            spriteBatch.Draw(Global.innerCorner, new Vector2(124.0f, 660.0f), null, Color.White, MathHelper.Pi, new Vector2(Global.innerCorner.Width / 2.0f, Global.innerCorner.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);

            for (int i = 0; i < levelMap_MAX_X; i++)
                spriteBatch.Draw(Global.outerHorizontal, new Vector2(136 + 24 * i + 12, 660.0f), null, Color.White, MathHelper.Pi, new Vector2(Global.outerHorizontal.Width / 2.0f, Global.outerHorizontal.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);
            
            spriteBatch.Draw(Global.innerCorner, new Vector2(1156.0f, 660.0f), null, Color.White, MathHelper.Pi / 2.0f, new Vector2(Global.innerCorner.Width / 2.0f, Global.innerCorner.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);

            // totalCoins is counted again from the grid on every frame.
            totalCoins = 0;
            for (int i = 0; i < levelMap_MAX_Y; i++)
            {
                for (int j = 0; j < levelMap_MAX_X; j++)
                {
                    // Global.blank is the default texture. Tile cases replace it, while cases that
                    // draw their own sprite keep it, and it is still drawn over those cells
                    // because only None cells skip the final draw.
                    Texture2D tmpTex = Global.blank;
                    float rot = 0.0f;
                    // Each tile piece is one of a few textures plus a rotation, so orientations
                    // share artwork: the four outer corners all use outerCorner, at 0, pi/2, pi or
                    // 3pi/2.
                    switch (levelMap[j, i])
                    {
                        case MapPiece.Center:
                            tmpTex = Global.center;
                            rot = 0.0f;
                            break;
                        case MapPiece.CenterAloneBig:
                            tmpTex = Global.centerAloneBig;
                            rot = 0.0f;
                            break;
                        case MapPiece.CenterAloneSmall:
                            tmpTex = Global.centerAloneSmall;
                            rot = 0.0f;
                            break;
                        case MapPiece.TopLeft:
                            tmpTex = Global.outerCorner;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.TopRight:
                            tmpTex = Global.outerCorner;
                            rot = MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.BottomLeft:
                            tmpTex = Global.outerCorner;
                            rot = MathHelper.Pi * 3.0f / 2.0f;
                            break;
                        case MapPiece.BottomRight:
                            tmpTex = Global.outerCorner;
                            rot = 0.0f;
                            break;
                        case MapPiece.CornerTopLeft:
                            tmpTex = Global.innerCorner;
                            rot = MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.CornerTopRight:
                            tmpTex = Global.innerCorner;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.CornerBottomLeft:
                            tmpTex = Global.innerCorner;
                            rot = 0.0f;
                            break;
                        case MapPiece.CornerBottomRight:
                            tmpTex = Global.innerCorner;
                            rot = -MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.HorizontalTop:
                            tmpTex = Global.outerHorizontal;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.HorizontalBottom:
                            tmpTex = Global.outerHorizontal;
                            rot = 0.0f;
                            break;
                        case MapPiece.VerticalLeft:
                            tmpTex = Global.outerVertical;
                            rot = 0.0f;
                            break;
                        case MapPiece.VerticalRight:
                            tmpTex = Global.outerVertical;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.JunctionUp:
                            tmpTex = Global.singleJunction;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.JunctionDown:
                            tmpTex = Global.singleJunction;
                            rot = 0;
                            break;
                        case MapPiece.JunctionLeft:
                            tmpTex = Global.singleJunction;
                            rot = MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.JunctionRight:
                            tmpTex = Global.singleJunction;
                            rot = -MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleWallVertical:
                            tmpTex = Global.singleWall;
                            rot = 0.0f;
                            break;
                        case MapPiece.SingleWallHorizontal:
                            tmpTex = Global.singleWall;
                            rot = MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleCross:
                            tmpTex = Global.singleCross;
                            rot = 0.0f;
                            break;
                        case MapPiece.SingleCornerTopLeft:
                            tmpTex = Global.singleCorner;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.SingleCornerTopRight:
                            tmpTex = Global.singleCorner;
                            rot = -MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleCornerBottomLeft:
                            tmpTex = Global.singleCorner;
                            rot = MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleCornerBottomRight:
                            tmpTex = Global.singleCorner;
                            rot = 0.0f;
                            break;
                        case MapPiece.SingleEndCapUp:
                            tmpTex = Global.singleEndCap;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.SingleEndCapDown:
                            tmpTex = Global.singleEndCap;
                            rot = 0.0f;
                            break;
                        case MapPiece.SingleEndCapLeft:
                            tmpTex = Global.singleEndCap;
                            rot = MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleEndCapRight:
                            tmpTex = Global.singleEndCap;
                            rot = -MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleTUp:
                            tmpTex = Global.singleT;
                            rot = -MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleTDown:
                            tmpTex = Global.singleT;
                            rot = MathHelper.Pi / 2.0f;
                            break;
                        case MapPiece.SingleTLeft:
                            tmpTex = Global.singleT;
                            rot = MathHelper.Pi;
                            break;
                        case MapPiece.SingleTRight:
                            tmpTex = Global.singleT;
                            rot = 0.0f;
                            break;
                        case MapPiece.PoliceStation:
                            // The station's pixel position is set here and read back by Update to
                            // find its cell, using the same 24 px cell step.
                            Global.policeStation.startPos = new Vector2(136 + 24 * j - 2, 72 + 24 * i - 12);
                            Global.policeStation.active = true;
                            break;
                        // Coins are counted and drawn at 0.85 scale; like the other sprite pieces
                        // below, they are drawn inside the switch at the cell centre.
                        case MapPiece.Coin:
                            totalCoins++;
                            spriteBatch.Draw(Global.coin, new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.coin.Width / 2.0f, Global.coin.Height / 2.0f), 0.85f, SpriteEffects.None, 0.0f);
                            break;
                        // The money sign is drawn with Update's moneyFrame, slightly up and left
                        // of the cell centre, at quarter scale.
                        case MapPiece.Money:
                            Global.moneySign.DrawFrame(spriteBatch, moneyFrame,
                                    new Vector2(136 + 24 * j + 11, 72 + 24 * i + 10),
                                    Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
                                    0.0f, 0.25f, 0.0f,
                                    Color.White);
                            break;
                        // A street light draws a floor tile under the lamp and records its centre
                        // for the glow pass, which shows only in the dark view.
                        case MapPiece.StreetLight:
                            spriteBatch.Draw(Global.center, new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.center.Width / 2.0f, Global.center.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);
                            spriteBatch.Draw(Global.streetLight, new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.streetLight.Width / 2.0f, Global.streetLight.Height / 2.0f), 1.0f, SpriteEffects.None, 0.0f);
                            glowSpots.Add(new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12));
                            break;
                        case MapPiece.TNT:
                            spriteBatch.Draw(Global.tnt, new Vector2(136 + 24 * j + 12, 72 + 24 * i + 10), null, Color.White, 0, new Vector2(Global.tnt.Width / 2.0f, Global.tnt.Height / 2.0f), 0.9f, SpriteEffects.None, 0.0f);
                            break;
                        // A Player cell draws nothing itself; it copies player1.startPoint into
                        // startPos and endPos and marks the player active, and the player is drawn
                        // after the grid.
                        case MapPiece.Player:
                            Global.player1.startPos = Global.player1.startPoint;
                            Global.player1.endPos = Global.player1.startPoint;
                            Global.player1.active = true;
                            break;
                        // The five cop pieces use copImages 0 to 4 at 0.4 scale.
                        case MapPiece.Cop1:
                            spriteBatch.Draw(Global.copImages[0], new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.copImages[0].Width / 2.0f, Global.copImages[0].Height / 2.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                            break;
                        case MapPiece.Cop2:
                            spriteBatch.Draw(Global.copImages[1], new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.copImages[1].Width / 2.0f, Global.copImages[1].Height / 2.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                            break;
                        case MapPiece.Cop3:
                            spriteBatch.Draw(Global.copImages[2], new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.copImages[2].Width / 2.0f, Global.copImages[2].Height / 2.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                            break;
                        case MapPiece.Cop4:
                            spriteBatch.Draw(Global.copImages[3], new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.copImages[3].Width / 2.0f, Global.copImages[3].Height / 2.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                            break;
                        case MapPiece.Cop5:
                            spriteBatch.Draw(Global.copImages[4], new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.copImages[4].Width / 2.0f, Global.copImages[4].Height / 2.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                            break;
                        case MapPiece.SundayDriver:
                            spriteBatch.Draw(Global.sundayDriverImage, new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, 0, new Vector2(Global.sundayDriverImage.Width / 2.0f, Global.sundayDriverImage.Height / 2.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                            break;
                    }

                    // Cell positions use the same 24 px step: cell (2,1) is centred at
                    // (136+48+12, 72+24+12) = (196,108).
                    if (levelMap[j, i] != MapPiece.None)
                        spriteBatch.Draw(tmpTex, new Vector2(136 + 24 * j + 12, 72 + 24 * i + 12), null, Color.White, rot, new Vector2(tmpTex.Width / 2.0f, tmpTex.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);
                }
            }

            Vector2 prevPos, currentPos;
            // Draw Player
            if (Global.player1.active)
            {
                prevPos = new Vector2(136 + 24 * Global.player1.startPos.X + 12, 72 + 24 * Global.player1.startPos.Y + 12);
                currentPos =  new Vector2(136 + 24 * Global.player1.endPos.X + 12, 72 + 24 * Global.player1.endPos.Y + 12);

                // The player is drawn after all tiles, so it sits on top. travel blends between
                // the two cell centres, and because the grid loop set both to startPoint the
                // result is that cell: cell (3, 5) lands at (136+72+12, 72+120+12) = (220, 204).
                spriteBatch.Draw(Global.player1.image, Vector2.Lerp(prevPos, currentPos, Global.player1.travel), null, Color.White, 0.0f, new Vector2(Global.player1.image.Width / 2.0f, Global.player1.image.Height / 2.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0f);
            }

            // The darkness overlay covers the whole target at alpha 100 of 255 within this first
            // batch, so the police station and glows drawn in later batches are not dimmed by it.
            if (isDark)
            {
                Color tempColor = Color.White;
                tempColor.A = 100;
                spriteBatch.Draw(Global.darkness, new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height), tempColor);
            }

            spriteBatch.End();
            //***********************************************************************************
            // 2nd render all objects with depths to an output screen by setting render target
            //***********************************************************************************
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            // The station is drawn after the darkness so that it stays visible; in the dark view
            // it is tinted to about half brightness, 128 of 255 per colour channel.
            if (Global.policeStation.active)
            {
                Color tempColor = Color.White;
                if (this.isDark)
                {
                    tempColor.R = 128;
                    tempColor.G = 128;
                    tempColor.B = 128;
                    tempColor.A = 255; // no effect
                }
                
                // Normally the whole image is drawn; when hidden, only its top-left 22 by 33
                // pixels are drawn, at the same position and scale.
                Rectangle frameRect = new Rectangle(0, 0, Global.policeStation.image.Width, Global.policeStation.image.Height);
                if (hidePoliceStation)
                    frameRect = new Rectangle(0, 0, 22, 33);

                // The origin is zero, so startPos is the image's top-left corner, 2 pixels left of
                // and 12 pixels above the cell's top-left as set in the tile loop.
                spriteBatch.Draw(Global.policeStation.image,
                        Global.policeStation.startPos,
                        frameRect,
                        tempColor, 0.0f, Vector2.Zero,
                        new Vector2(1.152f, 1.1f), SpriteEffects.None, 0.0f);
            }
           
            spriteBatch.End();

            // Additive blending brightens whatever is underneath, so overlapping glows add up.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);

            if (isDark)
            {
                Color tempColor = Color.White;
                // Glow alpha follows lightWaver: 0.85 gives 216 after the byte cast truncates
                // 216.75, and 1.0 gives 255. Each glow is drawn at three times its size around the
                // light's centre.
                tempColor.A = (byte)(255.0f * lightWaver);

                foreach (Vector2 spot in glowSpots)
                {
                    spriteBatch.Draw(Global.lightGlow, spot, null, tempColor, 0.0f, new Vector2(Global.lightGlow.Width / 2.0f, Global.lightGlow.Height / 2.0f), new Vector2(3.0f, 3.0f), SpriteEffects.None, 0);
                }
            }

            spriteBatch.End();

            // ***************************************************************************************
            //  Draw UI
            // ***************************************************************************************
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            // Preview defaults: tiles use half scale and the rotation set by the switch, and
            // pieces with their own sprite leave tempTex as Global.blank.
            Texture2D tempTex = Global.blank;
            Vector2 tempScale = new Vector2(0.5f, 0.5f);
            float tempRot = 0.0f;

            // The side panel text carries the current level number; its line breaks set the
            // vertical spacing, with the level and the Current Tile label near the bottom above
            // the preview.
            string selectText = "F1: help.\n\nSpace:\n pallette\n\nLeft\nClick:\n place tile\n\nRight\nClick:\n get tile\n\n\n\n\n\n\n\n\n Editting\n level: " + levelNum + "\n\n  Current\n   Tile:";
            // Half the measured text size is used as the origin, so the block is centred on (1343,
            // 325) in the side panel.
            Vector2 inOriginOut = Global.editorFont.MeasureString(selectText);
            inOriginOut = inOriginOut / 2.0f;

            spriteBatch.DrawString(Global.editorFont, selectText, new Vector2(1343.0f, 325.0f), Color.White, 0.0f, inOriginOut, 1.0f, SpriteEffects.None, 0.0f);
            // Frame for the brush preview at (1345, 675); the selected piece is drawn at the same
            // point.
            spriteBatch.Draw(Global.selectorBox, new Vector2(1345.0f, 675.0f), null, Color.White, 0.0f, new Vector2(Global.selectorBox.Width / 2.0f, Global.selectorBox.Height / 2.0f), 1.0f, SpriteEffects.None, 0.0f);

            // Mirrors the tile switch in the board loop but draws the brush at the preview point,
            // and its rotations must match those cases so the preview looks like what gets
            // painted.
            switch (Global.selectedDrawItem)
            {
                case MapPiece.None:
                    tempTex = Global.blank;
                    break;
                case MapPiece.Center:
                    tempTex = Global.center;
                    tempRot = 0.0f;
                    break;
                case MapPiece.CenterAloneBig:
                    tempTex = Global.centerAloneBig;
                    tempRot = 0.0f;
                    break;
                case MapPiece.CenterAloneSmall:
                    tempTex = Global.centerAloneSmall;
                    tempRot = 0.0f;
                    break;
                case MapPiece.TopLeft:
                    tempTex = Global.outerCorner;
                    tempRot = MathHelper.Pi;
                    break;
                case MapPiece.TopRight:
                    tempTex = Global.outerCorner;
                     tempRot = MathHelper.Pi / 2.0f;                    
                     break;
                case MapPiece.BottomLeft:
                    tempTex = Global.outerCorner;
                    tempRot = MathHelper.Pi * 3.0f / 2.0f;
                    break;
                case MapPiece.BottomRight:
                    tempTex = Global.outerCorner;
                    tempRot = 0.0f;
                    break;
                case MapPiece.CornerTopLeft:
                    tempTex = Global.innerCorner;
                    tempRot = MathHelper.Pi / 2.0f;  
                    break;
                case MapPiece.CornerTopRight:
                    tempTex = Global.innerCorner;
                    tempRot = MathHelper.Pi;  
                    break;
                case MapPiece.CornerBottomLeft:
                    tempTex = Global.innerCorner;
                    tempRot = 0.0f;  
                    break;
                case MapPiece.CornerBottomRight:
                    tempTex = Global.innerCorner;
                    tempRot = -MathHelper.Pi / 2.0f;  
                    break;
                case MapPiece.HorizontalTop:
                    tempTex = Global.outerHorizontal;
                    tempRot = MathHelper.Pi;
                    break;
                case MapPiece.HorizontalBottom:
                    tempTex = Global.outerHorizontal;
                    tempRot = 0.0f;
                    break;
                case MapPiece.VerticalLeft:
                    tempTex = Global.outerVertical;
                    tempRot = 0.0f; 
                    break;
                case MapPiece.VerticalRight:
                    tempTex = Global.outerVertical;
                    tempRot = MathHelper.Pi;
                    break;
                case MapPiece.JunctionUp:
                    tempTex = Global.singleJunction;
                    tempRot = MathHelper.Pi;
                    break;
                case MapPiece.JunctionDown:
                    tempTex = Global.singleJunction;
                    tempRot = 0.0f;
                    break;
                case MapPiece.JunctionLeft:
                    tempTex = Global.singleJunction;
                    tempRot = MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.JunctionRight:
                    tempTex = Global.singleJunction;
                    tempRot = -MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleWallVertical:
                    tempTex = Global.singleWall;
                    tempRot = 0.0f;
                    break;
                case MapPiece.SingleWallHorizontal:
                    tempTex = Global.singleWall;
                    tempRot = MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleCross:
                    tempTex = Global.singleCross;
                    tempRot = 0.0f;
                    break;
                case MapPiece.SingleCornerTopLeft:
                    tempTex = Global.singleCorner;
                    tempRot = MathHelper.Pi;
                    break;
                case MapPiece.SingleCornerTopRight:
                    tempTex = Global.singleCorner;
                    tempRot = -MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleCornerBottomLeft:
                    tempTex = Global.singleCorner;
                    tempRot = MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleCornerBottomRight:
                    tempTex = Global.singleCorner;
                    tempRot = 0.0f;
                    break;
                case MapPiece.SingleEndCapUp:
                    tempTex = Global.singleEndCap;
                    tempRot = MathHelper.Pi;
                    break;
                case MapPiece.SingleEndCapDown:
                    tempTex = Global.singleEndCap;
                    tempRot = 0.0f;
                    break;
                case MapPiece.SingleEndCapLeft:
                    tempTex = Global.singleEndCap;
                    tempRot = MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleEndCapRight:
                    tempTex = Global.singleEndCap;
                    tempRot = -MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleTUp:
                    tempTex = Global.singleT;
                    tempRot = -MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleTDown:
                    tempTex = Global.singleT;
                    tempRot = MathHelper.Pi / 2.0f;
                    break;
                case MapPiece.SingleTLeft:
                    tempTex = Global.singleT;
                    tempRot = MathHelper.Pi;
                    break;
                case MapPiece.SingleTRight:
                    tempTex = Global.singleT;
                    tempRot = 0.0f;
                    break;
                case MapPiece.PoliceStation:
                    spriteBatch.Draw(Global.policeStation.image,
                                        new Vector2(1345.0f, 675.0f),
                                        null, Color.White, 0.0f, new Vector2(Global.policeStation.image.Width / 2.0f, Global.policeStation.image.Height / 2.0f),
                                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.Coin:
                    totalCoins++;
                    spriteBatch.Draw(Global.coin, new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.coin.Width / 2.0f, Global.coin.Height / 2.0f), 0.85f, SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.Money:
                    Global.moneySign.DrawFrame(spriteBatch, moneyFrame,
                                   new Vector2(1345.0f, 675.0f),
                                   Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
                                   0.0f, 0.25f, 0.0f,
                                   Color.White);
                    break;
                case MapPiece.StreetLight:
                    spriteBatch.Draw(Global.center, new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.center.Width / 2.0f, Global.center.Height / 2.0f), 0.5f, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(Global.streetLight, new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.streetLight.Width / 2.0f, Global.streetLight.Height / 2.0f), 1.0f, SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.TNT:
                    spriteBatch.Draw(Global.tnt, new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.tnt.Width / 2.0f, Global.tnt.Height / 2.0f), 0.9f, SpriteEffects.None, 0.0f);
                    break;
                // The player preview uses player1's rotation blended by travel.
                case MapPiece.Player:
                    spriteBatch.Draw(Global.player1.image, new Vector2(1345.0f, 675.0f), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(Global.player1.rotationPrev, Global.player1.rotation, Global.player1.travel)), new Vector2(Global.player1.image.Width / 2.0f, Global.player1.image.Height / 2.0f), 
                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0f);
                    break;
                 case MapPiece.Cop1:
                    spriteBatch.Draw(Global.copImages[0], new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.copImages[0].Width / 2.0f, Global.copImages[0].Height / 2.0f), 
                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.Cop2:
                    spriteBatch.Draw(Global.copImages[1], new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.copImages[1].Width / 2.0f, Global.copImages[1].Height / 2.0f),
                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.Cop3:
                    spriteBatch.Draw(Global.copImages[2], new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.copImages[2].Width / 2.0f, Global.copImages[2].Height / 2.0f),
                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.Cop4:
                    spriteBatch.Draw(Global.copImages[3], new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.copImages[3].Width / 2.0f, Global.copImages[3].Height / 2.0f),
                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.Cop5:
                    spriteBatch.Draw(Global.copImages[4], new Vector2(1345.0f, 675.0f), null, Color.White, 0, new Vector2(Global.copImages[4].Width / 2.0f, Global.copImages[4].Height / 2.0f), 
                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
                    break;
                case MapPiece.SundayDriver:
                    spriteBatch.Draw(Global.sundayDriverImage, new Vector2(1345.0f, 675.0f), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(Global.player1.rotationPrev, Global.player1.rotation, Global.player1.travel)), new Vector2(Global.player1.image.Width / 2.0f, Global.player1.image.Height / 2.0f), 
                        new Vector2(0.4f, 0.4f), SpriteEffects.None, 0f);
                    break;
            }

            // Drawn for every brush, including those with their own sprite, for which tempTex is
            // still Global.blank.
            spriteBatch.Draw(tempTex, new Vector2(1345.0f, 675.0f), null, Color.White, tempRot, new Vector2(tempTex.Width / 2.0f, tempTex.Height / 2.0f), tempScale, SpriteEffects.None, 0.0f);
            // Cursor box at 0.45 scale over the cell centre chosen in Update.
            spriteBatch.Draw(Global.selectorBox, selectorboxPosition, null, Color.White, 0.0f, new Vector2(Global.selectorBox.Width / 2.0f, Global.selectorBox.Height / 2.0f), 0.45f, SpriteEffects.None, 0.0f);
            spriteBatch.End();

            // The overlays and the prompt are drawn after the board and panel, so they appear on
            // top of them.
            if (pallette.active) pallette.Draw();

            if (instructionWindow.active)
                instructionWindow.draw();

            // Warning windows
            if (triggerWarning)
            {
                // The save prompt is centred at (640, 360) over the board, with black text at
                // twice the font size on the text box.
                Vector2 windowPos = new Vector2(640.0f, 360.0f);
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                spriteBatch.Draw(Global.textBox, windowPos, null, Color.White, 0.0f, new Vector2(Global.textBox.Width / 2.0f, Global.textBox.Height / 2.0f), 1.0f, SpriteEffects.None, 0.0f);

                string strDisplayInstructions = "         Warning!\n\n   Level not yet saved!\nDo you want to save? (y/n)";
                // Half the measured string is the origin, so the text block is centred on the box.
                spriteBatch.DrawString(Global.editorFont, strDisplayInstructions, windowPos, Color.Black, 0.0f, Global.editorFont.MeasureString(strDisplayInstructions) / 2.0f, 2.0f, SpriteEffects.None, 0.0f);
                
                spriteBatch.End();
            }

            
            
            // ***************************************************************************************
            //  return rendeder targets results to normal screen
            // ***************************************************************************************

            graphics.GraphicsDevice.SetRenderTarget(null);

            // Set texture to outputScreen
            results.image = outputScreen;
            // The wrapper is centred on screen, with its origin at the image centre, and scaled by
            // Global.scale on each axis; with a scale of (1, 1) it is shown at 1408 by 720.
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();
            results.scaleV = Vector2.One;
            results.scaleV.X *= Global.scale.X;
            results.scaleV.Y *= Global.scale.Y;

            // The same results object is returned and changed on every call.
            return results;
        }
    }
}
