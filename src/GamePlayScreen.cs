/*
 * Runs a grid maze chase. It reads a level from a CSV of glyph tokens into levelMap, moves the
 * player car, the cops, the Sunday drivers, the bonus item and the helicopter across that grid,
 * and renders each frame into an off-screen render target that Draw hands back to the caller. The
 * expected order is the constructor, Initialize, LoadContent, then Update and Draw in turn;
 * GamePlayScreenReset and ResetLevel reload the grid and put every car back on its start cell.
 * Each car holds a startPos and an endPos in grid cells plus a travel fraction; input or AI picks
 * the next endPos only while travel is 0, and Draw lerps between the two cell centres. Most state
 * is shared through the static Global class, and activeLight doubles as a mode flag: 0 and 1
 * alternate the cop light frames, while 2 makes the player immune, halves cop speed and turns cops
 * away from the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#region Mine
using System.IO;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using EasyStorage;
#endregion

namespace Cops_N_Robbers
{
    /// <summary>
    /// Holds the grid, the timers and the flags for one play session. Every method reads or writes
    /// the same levelMap and the shared Global objects, so none of them can run before Initialize
    /// has created those objects.
    /// </summary>
    public class GamePlayScreen
    {
        //screen
        const float scale = 0.5f;
        /// <summary>
        /// Width and height of one grid cell in layout pixels. Throughout the file the cell at grid
        /// (x, y) is centred at 148 + 24x by 84 + 24y (124 + 12 + 24x + 12, and 48 + 24 + 24y +
        /// 12), so cell (1, 2) lands at (172, 132) before Global.NewVector maps it.
        /// </summary>
        const int pieceSize = 24;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;
        /// <summary>
        /// Off-screen target that Draw renders into on every call. It is created once at
        /// back-buffer size and handed out through results, so the texture the caller receives is
        /// overwritten by the next Draw.
        /// </summary>
        RenderTarget2D outputScreen;
        Texture2DwithFormat results;
        /// <summary>
        /// Last pause-screen texture. It is refreshed only in Draw while the state is Pause, and it
        /// is drawn over the scene only in that state.
        /// </summary>
        Texture2DwithFormat showPauseScreen;
        /// <summary>
        /// Pixel copy of the last maze drawn by DrawMazeOnce. Its length is the preferred
        /// back-buffer width times height, so 1280 × 720 gives 921,600 entries.
        /// </summary>
        Color[] levelColorInfo;

        //level select
        public int levelNum;
        /// <summary>
        /// Set from levelNum in Initialize; loading and speeds are driven by levelNum.
        /// </summary>
        public int currentLevel;
        /// <summary>
        /// Number of distinct level files, set to 8 in Initialize. levelNum cycles through files 1
        /// to 8, and every 8 levels the integer (levelNum − 1) / 8 rises by one, which enables more
        /// cops and toggles darkness.
        /// </summary>
        int maxLevelNum;

        /// <summary>
        /// The grid is 42 columns by 24 rows. A car that arrives on column 0 or 41, or on row 0 or
        /// 23, is moved to column 40 or 1, or row 22 or 1, so those outer lines act as wrap-around
        /// tunnels.
        /// </summary>
        const int levelMap_MAX_X = 42; //size of level array
        const int levelMap_MAX_Y = 24;

        /// <summary>
        /// Grid of pieces indexed [x, y]. DirCheck accepts only None, Coin, Money, TNT and TNT_lit
        /// as drivable. Update rewrites cells when items are picked up or TNT is placed, and Draw
        /// counts the coins from it on every call.
        /// </summary>
        MapPiece[,] levelMap;
        /// <summary>
        /// One generator for the AI choices, the bonus spawn, the helicopter and every flicker
        /// effect.
        /// </summary>
        Random rand = new Random();

        //some light stuff
        Rectangle viewAreaRect;
        /// <summary>
        /// 0 and 1 pick which Global.lights frame is drawn on the cops, and they swap each time the
        /// money-sign animation loops. 2 is set by Money, by invulTimer, on respawn and on level
        /// reset. While it is 2 no cop light is drawn, cop collisions are skipped and cops move at
        /// half speed. A coin or an exploded cop drops it back to 0, but a running invulTimer
        /// forces it to 2 again on every update.
        /// </summary>
        int activeLight; //0,1,2
        float moneyFrame = 0; //for money sign

        /// <summary>
        /// Frame index of the spark animation. It advances 25 frames per second of game time and
        /// wraps to 0 at the frame count.
        /// </summary>
        float tntFrame = 0;

        /// <summary>
        /// Effect shown when a cop catches the player. Its frame value runs from 0 past 2 and sets
        /// both the flashing colours and the text scale.
        /// </summary>
        Busted busted;

        /// <summary>
        /// Seconds of immunity left after taking a Money cell. It starts at 4, and while it is
        /// above 0 it holds activeLight at 2.
        /// </summary>
        float invulTimer = 0;
        /// <summary>
        /// Seconds of play counted in Draw, a fixed 1/60 per call outside Pause, capped at
        /// Global.totalDemoTime.
        /// </summary>
        float demoTimer = 0;

        //spped stuff
        float playerMinSpeed;
        /// <summary>
        /// Speeds are fractions of a cell per Update. Each car type has a base speed plus a
        /// per-level increase, both set in Initialize.
        /// </summary>
        float playerSpeedFactor;
        float copMinSpeed;
        float copSpeedFactor;

        //pre/postgame stuff
        float preGameTimer;
        /// <summary>
        /// True during the start countdown. Movement below is held off while it is set, unless
        /// isPostGame is also set.
        /// </summary>
        bool isPreGame;
        /// <summary>
        /// Seconds left of the glow-ring flash around the player that follows each countdown.
        /// </summary>
        float indicatorTimer;
        bool isFlashing;
        /// <summary>
        /// Which glow-ring image shows. Update steps Ring1 → Ring2 → Ring3 → Ring1 once per call
        /// while flashing.
        /// </summary>
        enum CurrentPiece { Ring1, Ring2, Ring3 };
        CurrentPiece currentPiece;
        /// <summary>
        /// Seconds the level-complete banner stays up before the next level loads; it is reset to 2
        /// each time.
        /// </summary>
        float postGameTimer;
        bool isPostGame;

        //for sound effects
        bool readySFXHasPlayed;
        /// <summary>
        /// Guard flags that make Draw play the ready and go sounds once per countdown. Update
        /// clears both after the countdown ends.
        /// </summary>
        bool goSFXHasPlayed;

        //police noise
        float maxRange;
        /// <summary>
        /// Smallest squared grid distance from the player to any checked cop this update. It is
        /// reset to maxRange first, so it stays maxRange when no cop was checked.
        /// </summary>
        float closestCopRange;

        //misc
        int copCounter = 0;
        /// <summary>
        /// Charges the player can drop. It starts at 1 and gains 5 for each TNT cell picked up
        /// while under 24, so it tops out at 28.
        /// </summary>
        int numOfTNT = 0;
        /// <summary>
        /// Set when the first coin of a level is eaten. Without it, the count of 0 left by the last
        /// Draw of the previous level would end a new level at once.
        /// </summary>
        bool isGettingCoins = false;
        /// <summary>
        /// Recounted in every Draw; Update reads the value from the most recent Draw.
        /// </summary>
        int totalCoins;
        /// <summary>
        /// Score at which the next extra life is given; rises by 10,000 each time.
        /// </summary>
        int nextLifeScore = 10000;
        /// <summary>
        /// Night mode. It adds the darkness overlay, headlights and street-light glow, and dims the
        /// police station and helicopter.
        /// </summary>
        bool isDark = false;
        /// <summary>
        /// Overlay tint. Its alpha of 200 also sets the police station's brightness to 255 − 200 =
        /// 55 on dark levels.
        /// </summary>
        Color alpha = new Color();

        //list of glow spot
        List<StreetLightGlow> glowSpots;

        //list of spots where tnt lights are
        List<Vector2> sparkSpots;

        /// <summary>
        /// Scratch list of candidate headings shared by CopAI and SundayDriverAI. Each clears it on
        /// entry, and duplicate entries raise a heading's chance of being picked.
        /// </summary>
        List<Keys> clearDirections;

        //high score entry stuff
        InputBox highScoreEntry;
        bool highScoreEntryDisplay;
        /// <summary>
        /// Screen centre moved 125 pixels down, passed to the name-entry box's Update.
        /// </summary>
        Point centerScreen;

        /// <summary>
        /// Needs Global.graphics and Global.content to be set beforehand. Builds the reusable scene
        /// target at back-buffer size with a 24-bit depth buffer, and creates the shared pause
        /// screen that Initialize and LoadContent then set up.
        /// </summary>
        public GamePlayScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;
            outputScreen = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                                           graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                                           false, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                                           DepthFormat.Depth24);

            Global.pauseScreen = new PauseScreen();
            showPauseScreen = new Texture2DwithFormat(graphics, true);

            //store pixel colors
            levelColorInfo = new Color[graphics.PreferredBackBufferWidth * graphics.PreferredBackBufferHeight];
        }

        /// <summary>
        /// Creates or resets every object the other methods rely on: the empty grid, the cop and
        /// Sunday-driver lists, the helicopter, the bonus item, the spikes, the glow rings, the
        /// explosion pool and the timers. It must run before LoadContent, which sets fields on
        /// busted and Global.helicopter created here. It loads no level file; that happens in
        /// GamePlayScreenReset.
        /// </summary>
        public void Initialize()
        {
            maxLevelNum = 8;
            results = new Texture2DwithFormat(graphics, true);
            // The maze display starts as a blank viewport-sized texture, so GamePlayScreenReset
            // has an image to dispose before the first real maze replaces it.
            Global.mazeDisplay = new Texture2DwithFormat(graphics, true);
            Global.mazeDisplay.active = false;
            Global.mazeDisplay.image = new Texture2D(graphics.GraphicsDevice, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);

            // Full-viewport rectangle used to stretch the background and the darkness overlay.
            viewAreaRect = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);

            Global.pauseScreen.Initialize();

            //level declaration
            levelMap = new MapPiece[levelMap_MAX_X, levelMap_MAX_Y];

            //initialize level
            for (int y = 0; y < levelMap_MAX_Y; y++)
            {
                for (int x = 0; x < levelMap_MAX_X; x++)
                {
                    levelMap[x, y] = MapPiece.None;
                }
            }

            Global.sundayDrivers = new List<GameObject>();
            Global.cops = new List<GameObject>();
            // Two cop-light frames, indexed by activeLight when it is 0 or 1.
            Global.lights = new Texture2D[2];

            Global.helicopter = new GameObject();

            //player1
            Global.player1 = new GameObject();
            // Placeholder start cell; LoadDataFile replaces it with the cell that holds the start
            // token.
            Global.player1.startPos = new Vector2(1, 2);
            Global.player1.endPos = new Vector2(1, 2);
            Global.player1.travel = 0;

            indicatorTimer = 2;

            currentPiece = CurrentPiece.Ring3;

            //speed stuff
            playerMinSpeed = 0.2f;
            // Player base speed is 0.2 + levelNum × 0.001: 0.201 on level 1, so one cell takes 5
            // updates (travel passes 1 at 1.005).
            playerSpeedFactor = 0.001f;
            // Cop speed is 0.12 + levelNum × 0.002: 0.122 on level 1 needs 9 updates per cell (8
            // give only 0.976), and 0.16 by level 20 needs 7.
            copMinSpeed = 0.12f;
            copSpeedFactor = 0.002f;

            //bonus item
            Global.bonusObj = new GameObject();
            Global.bonusObj.image = Content.Load<Texture2D>("BonusItems//Bag of Money");
            Global.bonusObj.startPos = new Vector2(1, 2);
            Global.bonusObj.endPos = new Vector2(1, 2);
            Global.bonusObj.travel = 0;
            Global.bonusObj.active = false;
            // At 0.04 of a cell per update the bonus item needs about 26 updates per cell.
            Global.bonusObj.speed = 0.04f;
            Global.bonusItemOnLevelOnce = false;
            // A bonusGrow of 5 means no pickup pop is in progress; Draw enlarges the item only
            // while bonusGrow is below 5.
            Global.bonusGrow = 5f;

            Global.roadSpikes = new GameObject();
            Global.roadSpikesDim = new GameObject();
            Global.roadSpikesBright = new GameObject();

            Global.glowRing = new GameObject();
            Global.glowRing1 = new GameObject();
            Global.glowRing2 = new GameObject();
            Global.glowRing3 = new GameObject();
            Global.roadSpikes.active = false;

            Global.policeStation = new GameObject();
            Global.policeStation.active = false;

            Global.explosion = new List<Explosion>();

            busted = new Busted();

            // Keys.Escape stands for nothing here: no buffered direction, no heading, and a
            // blocked direction in the AI.
            Global.lastDirHit = Keys.Escape;

            clearDirections = new List<Keys>();
            glowSpots = new List<StreetLightGlow>();
            sparkSpots = new List<Vector2>();

            moneyFrame = 0;

            isGettingCoins = false;

            Global.score = 0;
            numOfTNT = 1;

            // Squared viewport diagonal in pixels, e.g. 1280² + 720² = 2,156,800. It is the upper
            // bound for closestCopRange and the divisor in the siren volume.
            maxRange = graphics.GraphicsDevice.Viewport.Width * graphics.GraphicsDevice.Viewport.Width + graphics.GraphicsDevice.Viewport.Height * graphics.GraphicsDevice.Viewport.Height;

            isPreGame = false;
            // Countdown length in seconds. Update subtracts a fixed 1/60 per call, so it lasts 180
            // calls; Draw shows the ready image while at least 1 second is left and the go image
            // after that.
            preGameTimer = 3;

            currentLevel = levelNum;
            isPostGame = false;
            postGameTimer = 2;
            
            readySFXHasPlayed = false;
            goSFXHasPlayed = false;

            Global.gameOver = false;
        }

        /// <summary>
        /// Needs Global.spriteBatch, Global.font, Global.menuBox and Global.centerScreen to be set,
        /// and Initialize to have run. Configures the name-entry box to take up to 10 letters or
        /// digits, with no spaces or symbols, 250 pixels left of and 100 below the screen centre.
        /// </summary>
        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;

            Global.pauseScreen.LoadContent();

            highScoreEntry = new InputBox(graphics, spriteBatch, Global.font);
            highScoreEntry.position = Global.centerScreen + new Vector2(-250f, 100f);
            highScoreEntry.backgroundImage = Global.menuBox;
            highScoreEntry.textArea = new Vector2(400f, 50f);
            highScoreEntry.MaxStringLength = 10;
            highScoreEntry.textColor = Color.White;
            highScoreEntry.Padding = new Vector2(50f, 0f);
            highScoreEntry.AllowAlphaLower = true;
            highScoreEntry.AllowAlphaUpper = true;
            highScoreEntry.AllowNumeric = true;
            highScoreEntry.AllowSpecialChars = false;
            highScoreEntry.AllowWhiteSpace = false;
            highScoreEntry.readLine.inputChar = 1;

            highScoreEntryDisplay = false;

            centerScreen = new Point((int)Global.centerScreen.X, (int)(Global.centerScreen.Y + 125));

            Global.helicopter.active = false;

            busted.originOffset();
            busted.color1 = Color.Red;
            busted.color2 = Color.Blue;
        }

        /// <summary>
        /// Makes a grid cell road and places a cop on it. diffRef becomes activateLevel: the cop
        /// only moves and is drawn once (levelNum − 1) / maxLevelNum reaches it, so a cop with tier
        /// 1 first appears on level 9.
        /// </summary>
        public void AddCop(int x, int y, int diffRef)
        {
            levelMap[x, y] = MapPiece.None;

            GameObject cop = new GameObject();
            cop.activateLevel = diffRef;
            // Images cycle through five by copCounter modulo 5, so the sixth cop on a level reuses
            // the first image; LoadDataFile resets copCounter for each level.
            cop.image = Global.copImages[copCounter % 5];
            cop.startPoint = new Vector2(x, y);
            cop.startPos = new Vector2(x, y);
            cop.endPos = new Vector2(x, y);
            // Speed uses levelNum rather than the file number, so cops keep getting faster after
            // the level files wrap round.
            cop.speed = copMinSpeed + levelNum * copSpeedFactor;

            copCounter++;

            Global.cops.Add(cop);
        }

        /// <summary>
        /// Same cell setup as AddCop for a Sunday driver, with a fixed speed of 0.04 and one shared
        /// image. These cars have no activation tier and run on every level.
        /// </summary>
        public void AddSundayDriver(int x, int y)
        {
            levelMap[x, y] = MapPiece.None;

            GameObject sundayDriver = new GameObject();
            sundayDriver.image = Global.sundayDriverImage;
            sundayDriver.startPoint = new Vector2(x, y);
            sundayDriver.startPos = new Vector2(x, y);
            sundayDriver.endPos = new Vector2(x, y);
            sundayDriver.speed = 0.04f;

            Global.sundayDrivers.Add(sundayDriver);
        }

        /// <summary>
        /// loads level data from a csv file in the Content folder.
        /// It sets the level's blue print.
        /// </summary>
        /// <param name="level"></param>
        public void LoadDataFile(int level)
        {
            string levelDataFile = "";

            // level is the running level number. Subtracting 1 first makes the modulo map it onto
            // files 1 to maxLevelNum: with 8 files, level 9 gives (8 % 8) + 1 = 1 and reads
            // level1, and level 8 gives 8.
            level--;
            level = level % maxLevelNum + 1;

            levelDataFile = "level" + level;

            //reset cops created
            copCounter = 0;
            // levelX and levelY are the cell the next token writes to; each token moves one column
            // and each line moves one row.
            int levelX = 0;
            int levelY = 0;

            //set the delimiters to look at
            char[] delimiterChars = { ',', '.', ':', '\t' };

            //strings
            string fileName = String.Format("Content/Levels/{0}.csv", levelDataFile); //strings

            // Read through File_ReadAllLines, which returns null when the file cannot be opened.
            // In that case levelMap keeps what it held and no cars are added.
            string[] lines = File_ReadAllLines(fileName);

            if (lines != null)
            {
                foreach (string line in lines)
                {
                    // Rows beyond 24, and tokens beyond 42 in one row, are skipped, so a large
                    // file cannot index outside the array.
                    if (levelY >= levelMap_MAX_Y)
                        break;

                    // The period and colon split tokens as well as comma and tab, so no token
                    // contains them.
                    string[] words = line.Split(delimiterChars);

                    foreach (String word in words)
                    {
                        if (levelX >= levelMap_MAX_X)
                            break;

                        // Each token is compared with every glyph. A token that matches none, such
                        // as the empty token between two adjacent delimiters, leaves the cell
                        // holding its previous value but still uses up a column.
                        if (word == " ") levelMap[levelX, levelY] = MapPiece.None;
                        if (word == "╬") levelMap[levelX, levelY] = MapPiece.Center;
                        if (word == "Θ") levelMap[levelX, levelY] = MapPiece.CenterAloneBig;
                        if (word == "∙") levelMap[levelX, levelY] = MapPiece.CenterAloneSmall;

                        if (word == "╠") levelMap[levelX, levelY] = MapPiece.VerticalRight;
                        if (word == "╣") levelMap[levelX, levelY] = MapPiece.VerticalLeft;
                        if (word == "╦") levelMap[levelX, levelY] = MapPiece.HorizontalBottom;
                        if (word == "╩") levelMap[levelX, levelY] = MapPiece.HorizontalTop;

                        if (word == "╔") levelMap[levelX, levelY] = MapPiece.TopRight;
                        if (word == "╗") levelMap[levelX, levelY] = MapPiece.TopLeft;
                        if (word == "╚") levelMap[levelX, levelY] = MapPiece.BottomRight;
                        if (word == "╝") levelMap[levelX, levelY] = MapPiece.BottomLeft;

                        if (word == "╘" || word == "╙") levelMap[levelX, levelY] = MapPiece.CornerTopRight;
                        if (word == "╛" || word == "╜") levelMap[levelX, levelY] = MapPiece.CornerTopLeft;
                        if (word == "╕" || word == "╖") levelMap[levelX, levelY] = MapPiece.CornerBottomLeft;
                        if (word == "╒" || word == "╓") levelMap[levelX, levelY] = MapPiece.CornerBottomRight;

                        if (word == "╧") levelMap[levelX, levelY] = MapPiece.JunctionUp;
                        if (word == "╤") levelMap[levelX, levelY] = MapPiece.JunctionDown;
                        if (word == "╢") levelMap[levelX, levelY] = MapPiece.JunctionLeft;
                        if (word == "╟") levelMap[levelX, levelY] = MapPiece.JunctionRight;

                        if (word == "┌") levelMap[levelX, levelY] = MapPiece.SingleCornerTopLeft;
                        if (word == "┐") levelMap[levelX, levelY] = MapPiece.SingleCornerTopRight;
                        if (word == "└") levelMap[levelX, levelY] = MapPiece.SingleCornerBottomLeft;
                        if (word == "┘") levelMap[levelX, levelY] = MapPiece.SingleCornerBottomRight;

                        if (word == "│") levelMap[levelX, levelY] = MapPiece.SingleWallVertical;
                        if (word == "─") levelMap[levelX, levelY] = MapPiece.SingleWallHorizontal;

                        if (word == "┼") levelMap[levelX, levelY] = MapPiece.SingleCross;

                        if (word == "┬") levelMap[levelX, levelY] = MapPiece.SingleTDown;
                        if (word == "┴") levelMap[levelX, levelY] = MapPiece.SingleTUp;
                        if (word == "├") levelMap[levelX, levelY] = MapPiece.SingleTRight;
                        if (word == "┤") levelMap[levelX, levelY] = MapPiece.SingleTLeft;

                        if (word == "↑") levelMap[levelX, levelY] = MapPiece.SingleEndCapUp;
                        if (word == "↓") levelMap[levelX, levelY] = MapPiece.SingleEndCapDown;
                        if (word == "←") levelMap[levelX, levelY] = MapPiece.SingleEndCapLeft;
                        if (word == "→") levelMap[levelX, levelY] = MapPiece.SingleEndCapRight;

                        if (word == "$") levelMap[levelX, levelY] = MapPiece.Money;
                        if (word == "c") levelMap[levelX, levelY] = MapPiece.Coin;
                        if (word == "L") levelMap[levelX, levelY] = MapPiece.StreetLight;

                        if (word == "_") levelMap[levelX, levelY] = MapPiece.None;

                        if (word == "P") levelMap[levelX, levelY] = MapPiece.PoliceStation;

                        if (word == "d") levelMap[levelX, levelY] = MapPiece.TNT;

                        // The start token sets the player's start cell and the bonus item's home;
                        // the bonus item spawns on this cell.
                        if (word == "s")
                        {
                            levelMap[levelX, levelY] = MapPiece.None;
                            Global.player1.startPoint = new Vector2(levelX, levelY);
                            Global.player1.startPos = new Vector2(levelX, levelY);
                            Global.player1.endPos = new Vector2(levelX, levelY);

                            Global.bonusObj.startPoint = new Vector2(levelX, levelY);
                            Global.bonusObj.startPos = new Vector2(levelX, levelY);
                            Global.bonusObj.endPos = new Vector2(levelX, levelY);
                        }

                        // A digit places a cop whose activation tier is that digit, so tier 9 cops
                        // start on level 73.
                        if (word == "0") AddCop(levelX, levelY, 0);
                        if (word == "1") AddCop(levelX, levelY, 1);
                        if (word == "2") AddCop(levelX, levelY, 2);
                        if (word == "3") AddCop(levelX, levelY, 3);
                        if (word == "4") AddCop(levelX, levelY, 4);
                        if (word == "5") AddCop(levelX, levelY, 5);
                        if (word == "6") AddCop(levelX, levelY, 6);
                        if (word == "7") AddCop(levelX, levelY, 7);
                        if (word == "8") AddCop(levelX, levelY, 8);
                        if (word == "9") AddCop(levelX, levelY, 9);

                        // Sunday drivers, like cops, turn their cell into road.
                        if (word == "∞")
                        {
                            AddSundayDriver(levelX, levelY);
                        }

                        levelX++;
                    }

                    levelY++;

                    levelX = 0;
                }
            }
        }

        /// <summary>
        /// read high scores from csv
        /// </summary>
        public void LoadHighScores()
        {
            //set the delimiters to look at
            char[] delimiterChars = { ',', ':', '\t' };

            // Each line must hold a score, then a comma, colon or tab, then a name. Entries from
            // the title CSV are appended first, then EasyStorage_LoadHighScores appends the saved
            // ones, so both sources end up in one list.
            string[] lines = File_ReadAllLines("Content/Highscores/highscores.csv");
            ScoreEntry newScore;
            foreach (string line in lines)
            {
                string[] words = line.Split(delimiterChars);
                newScore = new ScoreEntry(true);
                // Parsed with the invariant culture, so the same digits give the same score on
                // every locale.
                newScore.score = int.Parse(words[0], CultureInfo.InvariantCulture);
                newScore.name = words[1];
                Global.highScoreScreen.scoreList.Add(newScore);
            }

            EasyStorage_LoadHighScores();
        }

        /// <summary>
        /// Reads the same score-and-name line format from the options file in the EasyStorage
        /// container and appends each entry to scoreList. Nothing happens when no save device is
        /// chosen or the file is absent. Update calls this again, after clearing the list, whenever
        /// Global.saveDevice_is_set is raised.
        /// </summary>
        public void EasyStorage_LoadHighScores()
        {
            //set the delimiters to look at
            char[] delimiterChars = { ',', ':', '\t' };

            if (Global.saveDevice != null && Global.saveDevice.FileExists(Global.containerName, Global.fileName_options))
            {
                Global.saveDevice.Load(Global.containerName, Global.fileName_options,
                            stream =>
                            {
                                using (StreamReader sr = new StreamReader(stream))
                                {
                                    String line = null;

                                    line = sr.ReadLine();
                                    while (line != null)
                                    {
                                        string[] words = line.Split(delimiterChars);
                                        ScoreEntry newScore = new ScoreEntry(true);
                                        newScore.score = int.Parse(words[0], CultureInfo.InvariantCulture);
                                        newScore.name = words[1];
                                        Global.highScoreScreen.scoreList.Add(newScore);
                                        line = null;
                                        line = sr.ReadLine();
                                    }
                                }
                            });
            }
        }

        /// <summary>
        /// save high scores to csv
        /// </summary>
        public void SaveHighScores()
        {
            // Writes every entry as score,name, the format both loaders split on. Names typed into
            // the entry box hold only letters and digits, so they contain no delimiter.
            List<string> list = new List<string>();
            string stringToSave;

            foreach (ScoreEntry score in Global.highScoreScreen.scoreList)
            {
                stringToSave = "";
                stringToSave += (score.score + ",");
                stringToSave += score.name;
                list.Add(stringToSave);
            }

            string[] stringArray;
            // The lines are built before SaveAsync, so the callback writes the list as it stood at
            // this call.
            stringArray = list.ToArray();

            // Nothing is written while the device is not ready; the new score then stays in memory
            // only.
            if (Global.saveDevice.IsReady)
            {
                Global.saveDevice.SaveAsync(
                            Global.containerName,
                            Global.fileName_options,
                            stream =>
                            {
                                using (StreamWriter sw = new StreamWriter(stream))
                                {
                                    foreach (string line in stringArray)
                                    {
                                        sw.WriteLine(line);
                                    }
                                }
                            });
            }
        }

        /// <summary>
        /// Allows a file to be readable in Xbox 360
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string[] File_ReadAllLines(String path)
        {
            // Returns every line of a file in the title container, or null if opening or reading
            // it throws for any reason, such as a missing file. LoadDataFile checks for that null.
            List<string> lines = new List<string>();

            try
            {
                using (Stream titlePath = TitleContainer.OpenStream(path))
                {
                    using (StreamReader sr = new StreamReader(titlePath))
                    {
                        String line = sr.ReadLine();
                        while (line != null)
                        {
                            lines.Add(line);
                            line = sr.ReadLine();
                        }

                        sr.Close();
                    }
                    titlePath.Close();
                }
            }
            catch
            {
                return null;
            }

            return lines.ToArray();
        }

        /// <summary>
        /// Only the pause screen has content to release here.
        /// </summary>
        public void UnloadContent()
        {
            Global.pauseScreen.UnloadContent();
        }

        /// <summary>
        ///is the player lost completely, take away a life/credit
        ///it stays on the "current" level
        /// </summary>
        public void ResetLevel()
        {
            // Clears the cars before LoadDataFile so that adding them again from the file does not
            // duplicate the lists. Reloading the file for levelNum restores every coin, money bag
            // and TNT.
            Global.cops.Clear();
            Global.sundayDrivers.Clear();
            LoadDataFile(levelNum);

            isGettingCoins = false;

            Global.roadSpikes.active = false;

            // Respawn immunity for the start of the level.
            activeLight = 2;

            Global.player1.active = true;
            // Back to the start cell with rotation 0 (the value DirMove uses for Right), base
            // speed, no heading and no slowdown timer.
            Global.player1.startPos = Global.player1.startPoint;
            Global.player1.endPos = Global.player1.startPoint;
            Global.player1.rotation = 0;
            Global.player1.rotationPrev = 0;
            Global.player1.travel = 0;
            Global.player1.speed = playerMinSpeed + levelNum * playerSpeedFactor;
            Global.player1.speedTimer = 0;
            Global.player1.heading = Keys.Escape;

            Global.bonusItemOnLevelOnce = false;
            Global.bonusObj.active = false;
            Global.lastDirHit = Keys.Escape;

            // Starts the countdown. The maze texture is not redrawn here; callers that change the
            // level call DrawMazeOnce afterwards.
            isPreGame = true;
        }

        /// <summary>
        /// is the player lost completely, reset score and go back to level 1
        /// </summary>
        public void GamePlayScreenReset()
        {
            //reset
            Global.gamePlayScreenReset = false;

            //reset stuff
            Global.player1.lives = 3; //current lives
            // Full restart: level 1, 3 lives, score 0, one TNT charge and daylight.
            Global.score = 0;
            nextLifeScore = 10000;
            numOfTNT = 1;
            isDark = false;
            levelNum = 1;

            // ResetLevel must run before DrawMazeOnce, because the maze texture is drawn from the
            // freshly loaded levelMap.
            ResetLevel();

            // DrawMazeOnce makes a new render target on each call, so the previous maze image is
            // disposed first.
            Global.mazeDisplay.image.Dispose();
            Global.mazeDisplay = DrawMazeOnce();
        }


        /// <summary>
        /// Meant to be called once per frame. The countdown, flash and post-game timers, the
        /// storage reload and the pause screen update run in any state; the rest runs only while
        /// play is the active screen. That rest handles game over and name entry, level completion,
        /// and, when cars may move, cop collisions and AI, the siren, Sunday drivers, the bonus
        /// item, spikes, player input and pickups, extra lives and the per-cell movement of every
        /// car. The animation counters at the end run during the countdown too.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            //do one time only
            if (Global.gameState[Global.currentIndex] == GameState.Transition && Global.gameState[Global.currentIndex + 2] == GameState.GamePlayScreen && Global.gamePlay1stLoad)
            {
                // Runs once when the transition into this screen begins with gamePlay1stLoad set.
                // The full reset loads level 1 and draws its maze, and clearing the flag stops it
                // from repeating and lets Draw stop returning the blank screen.
                GamePlayScreenReset();
                Global.gamePlay1stLoad = false;

                isPreGame = true;
            }

            //these run pre and post game
            if (isPreGame && preGameTimer > 0)
            {
                // These timers step a fixed 1/60 second per call instead of using elapsed time, so
                // the 3-second countdown always takes 180 calls whatever the frame rate.
                preGameTimer -= 0.016666668f;
            }
            else if (isPreGame && preGameTimer <= 0)
            {
                // Countdown over: re-arm it for next time and start the 2-second glow-ring flash.
                preGameTimer = 3;
                isPreGame = false;
                isFlashing = true;
            }

            //if both sfx have played and gameIsResume
            if (!isPreGame && readySFXHasPlayed && goSFXHasPlayed)
            {
                // Re-arms the sound guards once the countdown has ended, so the next countdown
                // plays both sounds again.
                readySFXHasPlayed = false;
                goSFXHasPlayed = false;
            }

            if (isFlashing && indicatorTimer > 0)
            {
                indicatorTimer -= 0.016666668f;

                // The ring image changes on every call, 60 times a second at the fixed step, for
                // the 2 seconds of indicatorTimer.
                switch (currentPiece)
                {
                    case CurrentPiece.Ring3:
                        Global.glowRing.image = Global.glowRing1.image;
                        currentPiece = CurrentPiece.Ring1;
                        break;

                    case CurrentPiece.Ring2:
                        Global.glowRing.image = Global.glowRing3.image;
                        currentPiece = CurrentPiece.Ring3;
                        break;

                    case CurrentPiece.Ring1:
                        Global.glowRing.image = Global.glowRing2.image;
                        currentPiece = CurrentPiece.Ring2;
                        break;
                }
            }
            else if (isFlashing && indicatorTimer <= 0)
            {
                indicatorTimer = 2;
                isFlashing = false;
            }

            // postGameTimer runs down here; the level change it leads to happens further down,
            // only while play is active.
            if (isPostGame && postGameTimer > 0)
            {
                postGameTimer -= 0.016666668f;
            }
            //end of pre/post game

            if (Global.saveDevice_is_set)
            {
                // Raised when a storage device is chosen. The list is rebuilt from that device
                // alone, which drops entries read earlier from the title CSV.
                Global.highScoreScreen.scoreList.Clear();
                EasyStorage_LoadHighScores();
                Global.saveDevice_is_set = false;
           }

    
            // The pause screen updates before the state check that follows. Everything after that
            // check runs only when the state at currentIndex is None and slot 1 holds
            // GamePlayScreen, and a raised gamePlayScreenReset then restarts from level 1 before
            // anything moves.
            Global.pauseScreen.Update(gameTime);

            //run in game play screen only
            if (Global.gameState[Global.currentIndex] != GameState.None || Global.gameState[1] != GameState.GamePlayScreen)
                return;

            //reset
            if (Global.gamePlayScreenReset == true)
                GamePlayScreenReset();

            // This game-over branch runs every frame while lives are 0. It stops the looping or
            // long effects, then drives the name entry box until A or Enter is pressed.
            if (Global.player1.lives < 1)
            {
                if (Global.blowOut_sfx_inst != null && Global.blowOut_sfx_inst.State == SoundState.Playing)
                    Global.blowOut_sfx_inst.Stop();

                if (Global.cashRegister_sfx_inst != null && Global.cashRegister_sfx_inst.State == SoundState.Playing)
                    Global.cashRegister_sfx_inst.Stop();

                if (Global.coin_sfx_inst != null && Global.coin_sfx_inst.State == SoundState.Playing)
                    Global.coin_sfx_inst.Stop();

                if (Global.dropSpike_sfx_inst != null && Global.dropSpike_sfx_inst.State == SoundState.Playing)
                    Global.dropSpike_sfx_inst.Stop();

                if (Global.explosion_sfx_inst != null && Global.explosion_sfx_inst.State == SoundState.Playing)
                    Global.explosion_sfx_inst.Stop();

                if (Global.helicopter_sfx_inst != null && Global.helicopter_sfx_inst.State == SoundState.Playing)
                    Global.helicopter_sfx_inst.Stop();

                if (Global.siren_sfx_inst != null && Global.siren_sfx_inst.State == SoundState.Playing)
                    Global.siren_sfx_inst.Stop();

                if (Global.busted_sfx_inst != null && Global.busted_sfx_inst.State == SoundState.Playing)
                    Global.busted_sfx_inst.Stop();

                Global.lastDirHit = Keys.Escape;
                Global.helicopter.active = false;

                // gameOver stops the movement block below unless post-game is running, and makes
                // Draw show the game-over image and the entry box.
                Global.gameOver = true;

                highScoreEntryDisplay = true;

                // When a pad is connected, its current and previous states are passed to the entry
                // box so the box can take input from the pad.
                if (XNA_Global.activeControllerNum > -1)
                {
                    highScoreEntry.readLine.gps = XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState;
                    highScoreEntry.readLine.gps_prev = XNA_Global.gpsPrev;
                    highScoreEntry.readLine.gps_isActive = true;
                }

                // Plays menu sounds for this frame's presses, then lets the box process them.
                HighScoreEntry_sounds();
                highScoreEntry.Update(gameTime, centerScreen);

                // Pressing A, or Enter, commits the entry and saves the whole list. Leaving for the
                // high score screen stops this branch from adding the score again.
                if (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.A) || highScoreEntry.HitEnter)
                {
                    highScoreEntryDisplay = false;

                    //add new score
                    ScoreEntry newScore = new ScoreEntry(true);
                    // Enter has already moved the typed line into the entry's output.
                    newScore.name = highScoreEntry.HitEnter ? highScoreEntry.Output() : highScoreEntry.Message;
                    newScore.score = Global.score;
                    Global.highScoreScreen.scoreList.Add(newScore);
                    SaveHighScores();

                    highScoreEntry.Reset();
                    highScoreEntry.readLine.inputChar = 1; //set to reset

                    // Slot currentIndex + 2 holds the screen a transition leads to, the same slot
                    // the first-load check at the top reads.
                    Global.gameState[Global.currentIndex] = GameState.Transition;
                    Global.gameState[Global.currentIndex + 2] = GameState.HighScoreScreen;
                }
            }

            // Level complete once a coin has been taken on this level and the most recent Draw
            // counted none left.
            if (isGettingCoins && totalCoins == 0)
            {
                isPostGame = true;
            }

            //process post game stuff
            if (isPostGame && postGameTimer <= 0)
            {
                // levelNum drives both the file choice and the speeds, so going from 8 to 9
                // reloads level1 with faster cars and tier-1 cops active.
                levelNum++;
                ResetLevel();
                Global.mazeDisplay.image.Dispose();
                Global.mazeDisplay = DrawMazeOnce();

                Global.player1.speed = playerMinSpeed + levelNum * playerSpeedFactor;

                // Flips darkness whenever the new levelNum is one more than a multiple of 8: 9
                // turns it on, 17 turns it off, 25 turns it on again.
                if ((levelNum - 1) % maxLevelNum == 0)
                {
                    if (isDark == false)
                        isDark = true;
                    else if (isDark == true)
                        isDark = false;
                }

                isPostGame = false;
                postGameTimer = 2;
                // The new level begins with its countdown, and the post-game timer is rearmed for
                // the next completion.
                isPreGame = true;

                Global.songPlaying = SongPlaying.NewLevel;

                Global.gameStatePrev = GameState.Transition;
            }

            //only move stuff if the motors have started
            if (!Global.gameOver && !isPreGame || isPostGame)
            {
                // The enclosing test reads (not game over and not in countdown) or isPostGame,
                // because && binds tighter than ||, so cars keep moving under the level-complete
                // banner.
                closestCopRange = maxRange;

                //main cop movement
                foreach (GameObject tempCop in Global.cops) //runs in a loop through all of the objects in the list, but does not allow it to leak (can not create or destroy)
                {
                    GameObject cop = tempCop;

                    // Cops whose tier is above (levelNum − 1) / 8 are skipped entirely: no
                    // explosion, no collision, no AI. Levels 1 to 8 give 0, and levels 9 to 16
                    // give 1.
                    if ((levelNum - 1) / maxLevelNum < cop.activateLevel)
                        continue;

                    float explosion_volume_temp = MathHelper.Clamp(Global.explosion_volume * Global.masterVolume.UI_Value, 0f, 1f);

                    // A lit charge under either the cell a cop is leaving or the one it is
                    // entering goes off: the cell is cleared, the cop returns to its spawn cell
                    // and the player earns 500. Testing both cells makes the charge go off as soon
                    // as a cop starts driving onto it.
                    if (levelMap[(int)cop.startPos.X, (int)cop.startPos.Y] == MapPiece.TNT_lit)
                    {
                        Global.explosion_sfx_inst = Global.explosion_sfx.CreateInstance();
                        Global.explosion_sfx_inst.Play();
                        Global.explosion_sfx_inst.Volume = explosion_volume_temp;

                        levelMap[(int)cop.startPos.X, (int)cop.startPos.Y] = MapPiece.None;

                        addExplosion(cop.startPos);

                        cop.startPos = cop.startPoint;
                        cop.endPos = cop.startPoint;

                        if (activeLight == 2) //if he's a ghost, no point because your not a cop killer
                            activeLight = 0;

                        Global.score += 500;
                    }

                    if (levelMap[(int)cop.endPos.X, (int)cop.endPos.Y] == MapPiece.TNT_lit)
                    {
                        Global.explosion_sfx_inst = Global.explosion_sfx.CreateInstance();
                        Global.explosion_sfx_inst.Play();
                        Global.explosion_sfx_inst.Volume = explosion_volume_temp;

                        levelMap[(int)cop.endPos.X, (int)cop.endPos.Y] = MapPiece.None;

                        addExplosion(cop.endPos);

                        cop.startPos = cop.startPoint;
                        cop.endPos = cop.startPoint;

                        if (activeLight == 2) //if he's a ghost, no point because your not a cop killer
                            activeLight = 0;

                        Global.score += 500;
                    }

                    // Collision and siren distance are only checked while activeLight is not 2, so
                    // during immunity cops pass through the player.
                    if (activeLight != 2)
                    {
                        // Measured in grid cells, e.g. a cop 3 across and 4 down from the player
                        // gives 25.
                        closestCopRange = MathHelper.Min(Vector2.DistanceSquared(Global.player1.startPos, cop.startPos), closestCopRange);

                        // Caught when either of the cop's two cells equals either of the player's,
                        // so an overlap partway through a move counts as well as sharing a cell.
                        if (cop.startPos == Global.player1.startPos || cop.startPos == Global.player1.endPos
                            || cop.endPos == Global.player1.startPos || cop.endPos == Global.player1.endPos)
                        {
                            Global.busted_sfx_inst = Global.busted_sfx.CreateInstance();
                            Global.busted_sfx_inst.Play();
                            Global.busted_sfx_inst.Volume = MathHelper.Clamp(Global.busted_volume * Global.masterVolume.UI_Value, 0f, 1f);

                            Global.player1.active = false;
                            busted.active = true;
                            busted.position = Global.player1.startPos;

                            cop.startPos = cop.startPoint;
                            cop.endPos = cop.startPoint;

                            // No life is lost while the player is still on the start cell, so a
                            // cop reaching the spawn point does not take lives again and again.
                            if (Global.player1.startPos != Global.player1.startPoint)
                            {
                                Global.player1.lives--;
                                Global.player1.speed = playerMinSpeed + levelNum * playerSpeedFactor;
                            }

                            // Held at 0 so the game-over test lives < 1 sees a valid count.
                            if (Global.player1.lives < 0)
                                Global.player1.lives = 0;

                            Global.player1.startPos = Global.player1.startPoint;
                            Global.player1.endPos = Global.player1.startPoint;
                            Global.player1.rotation = 0;
                            Global.player1.rotationPrev = 0;
                            Global.player1.travel = 0;
                            Global.player1.speed = playerMinSpeed + levelNum * playerSpeedFactor;
                            Global.player1.speedTimer = 0;
                            Global.player1.heading = Keys.Escape;

                            Global.lastDirHit = Keys.Escape;

                            // Respawn immunity, which lasts until a coin is eaten or a cop is
                            // blown up.
                            activeLight = 2;

                            Global.bonusItemOnLevelOnce = false;

                            // The bonus item's cells go back to the start cell, and clearing
                            // bonusItemOnLevelOnce lets it spawn again on this level.
                            Global.bonusObj.startPos = Global.player1.startPoint;
                            Global.bonusObj.endPos = Global.player1.startPoint;
                        }
                    }

                    // A cop chooses only while standing on a cell; partway through a move its
                    // heading is left alone.
                    if (cop.travel == 0)
                    {
                        CopAI(cop);
                    }
                }

                // The siren loops by starting a fresh instance whenever the last one has stopped.
                if (Global.siren_sfx_inst == null || Global.siren_sfx_inst.State != SoundState.Playing)
                {
                    Global.siren_sfx_inst = Global.siren_sfx.CreateInstance();
                    Global.siren_sfx_inst.Play();
                }

                // Volume falls with the nearest cop's squared distance. With maxRange 2,156,800, a
                // cop 5 cells away gives 25 / 2,156,800 × 3000 ≈ 0.035, so 0.25 − 0.035 ≈ 0.215
                // before the volume settings, and it reaches 0 at about 13 cells. During immunity
                // closestCopRange stays maxRange and the result clamps to 0.
                if (Global.siren_sfx_inst.State == SoundState.Playing)
                    Global.siren_sfx_inst.Volume = MathHelper.Clamp((0.25f - closestCopRange / maxRange * 3000f) * Global.siren_volume * Global.masterVolume.UI_Value, 0f, 1f);


                // Sunday drivers also decide only while standing on a cell.
                foreach (GameObject sundayDriver in Global.sundayDrivers)
                {
                    if (sundayDriver.travel == 0)
                    {
                        SundayDriverAI(sundayDriver);
                    }
                }

                //bonus item/object to get
                if (!Global.bonusItemOnLevelOnce
                    && !Global.bonusObj.active
                    && rand.NextDouble() < 0.0005f
                    && !(Global.bonusObj.startPos == Global.player1.startPos || Global.bonusObj.startPos == Global.player1.endPos
                    || Global.bonusObj.endPos == Global.player1.startPos || Global.bonusObj.endPos == Global.player1.endPos)
                    )
                {
                    // Spawns with a 0.0005 chance per update, about once every 2,000 updates, only
                    // if none was taken this level, none is out, and the player is not on the
                    // item's cells. It appears on the start cell.
                    Global.bonusObj.active = true;
                    Global.bonusObj.startPos = Global.player1.startPoint;
                    Global.bonusObj.endPos = Global.player1.startPoint;
                    // NextDouble is below 1, so the index is 0 to 6 and bonusItem needs at least
                    // seven pictures.
                    Global.bonusObj.image = Global.bonusItem[(int)(rand.NextDouble() * 7.0)];
                    Global.bonusTimer = 15;
                }

                // bonusTimer runs on elapsed game time, unlike the fixed-step timers above. The
                // clamp lands it on exactly 0, which the equality test below relies on.
                if (Global.bonusTimer > 0)
                {
                    Global.bonusTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Global.bonusTimer = MathHelper.Clamp(Global.bonusTimer, 0f, 15f);
                }

                // Expiry hides the item without a score. While it is out, the item is passed to
                // SundayDriverAI on every update, not only on whole cells; partway through a move
                // DirCheck reports every direction closed because travel is not 0.
                if (Global.bonusTimer == 0)
                {
                    Global.bonusObj.active = false;
                }

                //support the ai
                if (Global.bonusObj.active)
                    SundayDriverAI(Global.bonusObj);

                //if you drive over the road so get slowed
                if (Global.roadSpikes.active && (Global.player1.startPos == Global.roadSpikes.startPos || Global.player1.endPos == Global.roadSpikes.startPos))
                {
                    if (Global.blowOut_sfx_inst == null || Global.blowOut_sfx_inst.State != SoundState.Playing)
                    {
                        Global.blowOut_sfx_inst = Global.blowOut_sfx.CreateInstance();
                        Global.blowOut_sfx_inst.Play();
                        Global.blowOut_sfx_inst.Volume = MathHelper.Clamp(Global.blowOut_volume * Global.masterVolume.UI_Value, 0f, 1f);
                    }

                    // Spikes work once: driving onto their cell removes them and cuts speed to a
                    // quarter of base, 0.201 / 4 ≈ 0.05 on level 1 or about 20 updates per cell,
                    // with at least 5 seconds on speedTimer.
                    Global.roadSpikes.active = false;
                    float lowerSpeed = (playerMinSpeed + levelNum * playerSpeedFactor) / 4;
                    if (Global.player1.speed > lowerSpeed)
                        Global.player1.speed = lowerSpeed;

                    float speedRecover = 5;
                    if (Global.player1.speedTimer < speedRecover)
                        Global.player1.speedTimer = speedRecover;
                }

                //player 1
                if (Global.player1.active)
                {
                    //buffer all of the directons
                    float moveThreshhold = 0.4f;
                    // The heading only changes to a direction that differs from the current one
                    // and that DirCheck allows now, tried in the order Up, Down, Left, Right. A
                    // direction counts if it is held on the keys, the D-pad or the stick beyond
                    // 0.4, or if it was the last one pressed. A turn pressed early therefore waits
                    // in lastDirHit and is taken at the first cell where it is open.
                    if ((XNA_Global.kbs.IsKeyDown(Keys.Up) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadUp) || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y > moveThreshhold || Global.lastDirHit == Keys.Up))
                        && Global.player1.heading != Keys.Up && DirCheck(Global.player1, Keys.Up)) //if the move is that direction and you go the opposite
                    {
                        Global.player1.heading = Keys.Up;
                    }
                    else if ((XNA_Global.kbs.IsKeyDown(Keys.Down) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadDown) || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y < -moveThreshhold || Global.lastDirHit == Keys.Down))
                        && Global.player1.heading != Keys.Down && DirCheck(Global.player1, Keys.Down)) //if the move is that direction and you go the opposite
                    {
                        Global.player1.heading = Keys.Down;
                    }
                    else if ((XNA_Global.kbs.IsKeyDown(Keys.Left) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadLeft) || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X < -moveThreshhold || Global.lastDirHit == Keys.Left))
                        && Global.player1.heading != Keys.Left && DirCheck(Global.player1, Keys.Left)) //if the move is that direction and you go the opposite
                    {
                        Global.player1.heading = Keys.Left;
                    }
                    else if ((XNA_Global.kbs.IsKeyDown(Keys.Right) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadRight) || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X > moveThreshhold || Global.lastDirHit == Keys.Right))
                        && Global.player1.heading != Keys.Right && DirCheck(Global.player1, Keys.Right)) //if the move is that direction and you go the opposite
                    {
                        Global.player1.heading = Keys.Right;
                    }



                    // Records the latest held direction in the same priority order. The value
                    // stays after the key is released and returns to Escape only on a catch, a
                    // level reset or game over.
                    if (XNA_Global.kbs.IsKeyDown(Keys.Up) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadUp) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y > moveThreshhold)
                        Global.lastDirHit = Keys.Up;
                    else if (XNA_Global.kbs.IsKeyDown(Keys.Down) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadDown) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y < -moveThreshhold)
                        Global.lastDirHit = Keys.Down;
                    else if (XNA_Global.kbs.IsKeyDown(Keys.Left) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadLeft) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X < -moveThreshhold)
                        Global.lastDirHit = Keys.Left;
                    else if (XNA_Global.kbs.IsKeyDown(Keys.Right) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadRight) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X > moveThreshhold)
                        Global.lastDirHit = Keys.Right;


                    // Starts the next one-cell move along the heading. DirCheck refuses while
                    // travel is not 0, so partway through a move nothing changes.
                    DirMove(Global.player1);

                    //if you can place a tnt spot
                    if ((XNA_Global.keyHitOnce(Keys.Space) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)) && numOfTNT > 0 && Global.player1.startPos != Global.player1.startPoint
                        && (levelMap[(int)Global.player1.startPos.X, (int)Global.player1.startPos.Y] == MapPiece.None || levelMap[(int)Global.player1.startPos.X, (int)Global.player1.startPos.Y] == MapPiece.Coin))
                    {
                        // A charge is dropped on the player's current cell when Space or A is
                        // newly pressed, one is left, the player is off the start cell and the
                        // cell is road or a coin. A coin on that cell is replaced by the charge.
                        numOfTNT--;
                        levelMap[(int)Global.player1.startPos.X, (int)Global.player1.startPos.Y] = MapPiece.TNT_lit;
                    }

                }

                //create helicopter
                if (!Global.helicopter.active && rand.NextDouble() < 0.01f)
                    HelicopterAI();

                //power ups
                switch (levelMap[(int)Global.player1.startPos.X, (int)Global.player1.startPos.Y])
                {
                    // Pickups test only startPos, so an item is collected once the move onto its
                    // cell has finished.
                    case MapPiece.Coin:
                        SoundEffectInstance coinSound = Global.coin_sfx.CreateInstance();
                        coinSound.Play();
                        coinSound.Volume = MathHelper.Clamp(Global.coin_volume * Global.masterVolume.UI_Value, 0f, 1f);

                        levelMap[(int)Global.player1.startPos.X, (int)Global.player1.startPos.Y] = MapPiece.None;
                        Global.score += 25;
                        isGettingCoins = true;

                        if (activeLight == 2) //if he's a ghost, no point because your not a cop killer
                            activeLight = 0;

                        // A coin slows the player to 0.06 below base, 0.201 − 0.06 = 0.141 on
                        // level 1, for at least 0.33 seconds. The speed is only ever lowered here,
                        // so a spike slowdown already in force is kept.
                        float copSlow = playerMinSpeed - 0.06f + levelNum * playerSpeedFactor;
                        if (Global.player1.speed > copSlow)
                            Global.player1.speed = copSlow;

                        float speedRecover = 0.33f;
                        if (Global.player1.speedTimer < speedRecover)
                            Global.player1.speedTimer = speedRecover;


                        break;

                    case MapPiece.Money:
                        SoundEffectInstance cashRegisterSound = Global.cashRegister_sfx.CreateInstance();
                        cashRegisterSound.Play();
                        cashRegisterSound.Volume = MathHelper.Clamp(Global.cashRegister_volume * Global.masterVolume.UI_Value, 0f, 1f);

                        levelMap[(int)Global.player1.startPos.X, (int)Global.player1.startPos.Y] = MapPiece.None;
                        Global.score += 100;

                        activeLight = 2; //IS GHOST FOR 4 seconds

                        // Four seconds of immunity; the timer check below keeps activeLight at 2
                        // until it runs out.
                        invulTimer = 4f;
                        break;

                    case MapPiece.TNT:
                        // Taken only while under 24 charges, so 23 + 5 gives the maximum of 28. At
                        // 24 or more the TNT stays on the map.
                        if (numOfTNT < 24)
                        {
                            Global.ohYeah_sfx_inst = Global.ohYeah_sfx.CreateInstance();
                            Global.ohYeah_sfx_inst.Play();
                            Global.ohYeah_sfx_inst.Volume = MathHelper.Clamp(Global.ohYeah_volume * Global.masterVolume.UI_Value, 0f, 1f);

                            levelMap[(int)Global.player1.startPos.X, (int)Global.player1.startPos.Y] = MapPiece.None;
                            numOfTNT = numOfTNT + 5;
                        }

                        break;
                }

                //bonus item
                if (Global.bonusObj.active && (Global.bonusObj.startPos == Global.player1.startPos || Global.bonusObj.startPos == Global.player1.endPos
                    || Global.bonusObj.endPos == Global.player1.startPos || Global.bonusObj.endPos == Global.player1.endPos))
                {

                    // Bonus pickup: 1,000 points, no respawn this level, and bonusGrow restarts at
                    // 1 for the pop effect that Draw shows.
                    Global.bonus_sfx_inst = Global.bonus_sfx.CreateInstance();
                    Global.bonus_sfx_inst.Play();
                    Global.bonus_sfx_inst.Volume = MathHelper.Clamp(Global.bonus_volume * Global.masterVolume.UI_Value, 0f, 1f);

                    Global.bonusItemOnLevelOnce = true;
                    Global.bonusObj.active = false;
                    Global.score += 1000;
                    Global.bonusGrow = 1f;
                    Global.bonusTimer = 15;
                }

                // Grows 10 per second of game time, so going from 1 to 5 takes 0.4 seconds.
                if (Global.bonusGrow < 5f)
                    Global.bonusGrow += ((float)gameTime.ElapsedGameTime.TotalSeconds) * 10;

                Global.bonusGrow = MathHelper.Clamp(Global.bonusGrow, 1, 5f);

                //reward invulnerable lives
                if (Global.score >= nextLifeScore)// every 10k
                {
                    // One life per 10,000 points, up to 5 lives. A single check per update means a
                    // jump past two thresholds gives the second life on the next update.
                    Global.player1.lives++;
                    Global.player1.lives = (int)(MathHelper.Clamp(Global.player1.lives, 0, 5));
                    Global.score += 10;
                    nextLifeScore += 10000;
                }

                if (invulTimer > 0)
                {
                    // Clamped to 0–120 so it settles on exactly 0; while it runs, activeLight is
                    // forced to 2 on every update.
                    invulTimer = MathHelper.Clamp(invulTimer - ((float)gameTime.ElapsedGameTime.TotalSeconds), 0f, 120f);
                    activeLight = 2;
                }

                //car movement processing
                if (Global.player1.active)
                {

                    // speedTimer counts down in seconds. Once it drops below 0 the base speed
                    // returns, so a timer of 0.33 ends after about 20 updates at 60 per second.
                    if (Global.player1.speedTimer > 0)
                        Global.player1.speedTimer -= ((float)gameTime.ElapsedGameTime.TotalSeconds);

                    if (Global.player1.speedTimer < 0)
                    {
                        Global.player1.speedTimer = 0;
                        Global.player1.speed = playerMinSpeed + levelNum * playerSpeedFactor;
                    }

                    // Advances the move. When travel passes 1 the car has arrived: endPos becomes
                    // startPos, the wrap rules apply, and travel stays 0 until a new move starts.
                    Global.player1.travel += Global.player1.speed;
                    if (Global.player1.travel > 1)
                    {
                        Global.player1.startPos = Global.player1.endPos;
                        Global.player1.rotationPrev = Global.player1.rotation;
                        Global.player1.travel = 0;

                        // Wrap: arriving on column 0 puts the car at 40 and column 41 puts it at
                        // 1; rows 0 and 23 go to 22 and 1. Leaving one side of a tunnel therefore
                        // comes back in on the far side.
                        if (Global.player1.startPos.X == 0)
                            Global.player1.startPos.X = 40;

                        if (Global.player1.startPos.X == 41)
                            Global.player1.startPos.X = 1;

                        if (Global.player1.startPos.Y == 0)
                            Global.player1.startPos.Y = 22;

                        if (Global.player1.startPos.Y == 23)
                            Global.player1.startPos.Y = 1;

                        Global.player1.endPos = Global.player1.startPos;
                    }

                    // A car with no move pending keeps travel at 0, which is what DirCheck and the
                    // AI wait for.
                    if (Global.player1.startPos == Global.player1.endPos)
                        Global.player1.travel = 0;
                }

                //cops
                foreach (GameObject tempCop in Global.cops)
                {
                    GameObject cop = tempCop;

                    // Same tier rule as above, so inactive cops stay frozen.
                    if ((levelNum - 1) / maxLevelNum < cop.activateLevel)
                        continue;

                    //moves
                    if (activeLight == 2)
                        cop.travel += cop.speed / 2;
                    else
                        cop.travel += cop.speed;

                    // During immunity cops add half their speed, 0.061 per update on level 1, so a
                    // cell takes 17 updates.
                    if (cop.travel > 1)
                    {
                        cop.startPos = cop.endPos;
                        cop.rotationPrev = cop.rotation;
                        cop.travel = 0;

                        if (cop.startPos.X == 0)
                            cop.startPos.X = 40;

                        if (cop.startPos.X == 41)
                            cop.startPos.X = 1;

                        if (cop.startPos.Y == 0)
                            cop.startPos.Y = 22;

                        if (cop.startPos.Y == 23)
                            cop.startPos.Y = 1;

                        cop.endPos = cop.startPos;
                    }

                    if (cop.startPos == cop.endPos)
                        cop.travel = 0;
                }

                //the helicopter
                if (Global.helicopter.active)
                {
                    //heli sound
                    if (Global.helicopter_sfx_inst == null || Global.helicopter_sfx_inst.State != SoundState.Playing)
                    {
                        // The rotor sound loops like the siren while the helicopter is out.
                        Global.helicopter_sfx_inst = Global.helicopter_sfx.CreateInstance();
                        Global.helicopter_sfx_inst.Play();
                        Global.helicopter_sfx_inst.Volume = MathHelper.Clamp(Global.helicopter_volume * Global.masterVolume.UI_Value, 0f, 1f);
                    }

                    // At 0.005 per update a crossing takes 200 updates, about 3.3 seconds at 60
                    // per second.
                    Global.helicopter.travel += 0.005f;
                    if (Global.helicopter.travel > 1)
                    {
                        // Crossing done: stop the rotor sound and free the helicopter for the next
                        // spawn.
                        if (Global.helicopter_sfx_inst.State == SoundState.Playing)
                            Global.helicopter_sfx_inst.Stop();

                        Global.helicopter.active = false;
                        Global.helicopter.travel = 0;
                    }

                    // At travel 0.5 the lerp from startPos.X to endPos.X is over the chosen cell,
                    // so the spikes go down there. The window is about two steps wide, so this
                    // fires on one or two updates, and the sound guard keeps the drop sound to one
                    // play.
                    if (Global.helicopter.travel > 0.5f && Global.helicopter.travel < 0.51f)
                    {
                        if (Global.helicopter.travel < 0.51f && (Global.dropSpike_sfx_inst == null || Global.dropSpike_sfx_inst.State != SoundState.Playing))
                        {
                            Global.dropSpike_sfx_inst = Global.dropSpike_sfx.CreateInstance();
                            Global.dropSpike_sfx_inst.Play();
                            Global.dropSpike_sfx_inst.Volume = MathHelper.Clamp(Global.dropSpike_volume * Global.masterVolume.UI_Value, 0f, 1f);
                        }

                        Global.roadSpikes.active = true;
                    }
                }

                //sunday
                foreach (GameObject tempSundayDriver in Global.sundayDrivers)
                {
                    GameObject sundayDriver = tempSundayDriver;

                    //moves
                    sundayDriver.travel += sundayDriver.speed;
                    // Sunday drivers have no immunity slowdown and otherwise move and wrap like
                    // the player.
                    if (sundayDriver.travel > 1)
                    {
                        sundayDriver.startPos = sundayDriver.endPos;
                        sundayDriver.rotationPrev = sundayDriver.rotation;
                        sundayDriver.travel = 0;

                        if (sundayDriver.startPos.X == 0)
                            sundayDriver.startPos.X = 40;

                        if (sundayDriver.startPos.X == 41)
                            sundayDriver.startPos.X = 1;

                        if (sundayDriver.startPos.Y == 0)
                            sundayDriver.startPos.Y = 22;

                        if (sundayDriver.startPos.Y == 23)
                            sundayDriver.startPos.Y = 1;

                        sundayDriver.endPos = sundayDriver.startPos;
                    }

                    if (sundayDriver.startPos == sundayDriver.endPos)
                        sundayDriver.travel = 0;
                }

                //bonus item
                if (Global.bonusObj.active)
                {
                    Global.bonusObj.travel += Global.bonusObj.speed;

                    // Moves and wraps like the other cars.
                    if (Global.bonusObj.travel > 1)
                    {
                        Global.bonusObj.startPos = Global.bonusObj.endPos;
                        Global.bonusObj.rotationPrev = Global.bonusObj.rotation;
                        Global.bonusObj.travel = 0;

                        if (Global.bonusObj.startPos.X == 0)
                            Global.bonusObj.startPos.X = 40;

                        if (Global.bonusObj.startPos.X == 41)
                            Global.bonusObj.startPos.X = 1;

                        if (Global.bonusObj.startPos.Y == 0)
                            Global.bonusObj.startPos.Y = 22;

                        if (Global.bonusObj.startPos.Y == 23)
                            Global.bonusObj.startPos.Y = 1;

                        Global.bonusObj.endPos = Global.bonusObj.startPos;
                    }

                    if (Global.bonusObj.startPos == Global.bonusObj.endPos)
                        Global.bonusObj.travel = 0;

                    //waver
                    if (Global.bonusWaverDir)
                        Global.bonusWaver += 1.5f * (float)rand.NextDouble();
                    else
                        Global.bonusWaver -= 1.5f * (float)rand.NextDouble();

                    // Random drift of up to 1.5 pixels per update, bouncing between −5 and 5. Draw
                    // adds it to both coordinates, so the item wobbles along a diagonal.
                    if (Global.bonusWaver > 5f)
                    {
                        Global.bonusWaver = 5f;
                        Global.bonusWaverDir = false;
                    }

                    if (Global.bonusWaver < -5f)
                    {
                        Global.bonusWaver = -5f;
                        Global.bonusWaverDir = true;
                    }
                }
            }

            // Counts one per update. Each time it reaches the money-sign frame count it restarts
            // and swaps activeLight between 0 and 1, which flashes the cop lights; a value of 2 is
            // left as it is.
            moneyFrame++;
            if (moneyFrame >= Global.moneySign.FrameCount())
            {
                moneyFrame = 0;

                switch (activeLight)
                {
                    case 0:
                        activeLight = 1;
                        break;

                    case 1:
                        activeLight = 0;
                        break;
                }
            }

            //tnt sparks loop
            tntFrame = tntFrame + (float)gameTime.ElapsedGameTime.TotalSeconds * 25;
            // Keeps the spark frame index inside the animation.
            if (tntFrame >= Global.tntSparks.FrameCount())
                tntFrame = 0;

            //busted loop
            if (busted.active)
            {
                // busted.frame rises 5 per second, so the colours swap every 0.1 second. The
                // effect ends after 0.4 seconds, when it passes 2, or at once on game over, and
                // the player is shown again.
                busted.frame += (float)gameTime.ElapsedGameTime.TotalSeconds * 5;

                if (busted.frame >= 0f && busted.frame < 0.5f)
                {
                    busted.color1 = Color.Red;
                    busted.color2 = Color.Blue;
                }

                if (busted.frame >= 0.5f && busted.frame < 1f)
                {
                    busted.color1 = Color.Blue;
                    busted.color2 = Color.Red;
                }

                if (busted.frame >= 1f && busted.frame < 1.5f)
                {
                    busted.color1 = Color.Red;
                    busted.color2 = Color.Blue;
                }

                if (busted.frame >= 1.5f && busted.frame < 2f)
                {
                    busted.color1 = Color.Blue;
                    busted.color2 = Color.Red;
                }

                if (busted.frame > 2f || Global.gameOver)
                {
                    busted.active = false;
                    busted.frame = 0;
                    Global.player1.active = true;
                }

            }

            // Street-light glows drift up by up to 0.01 and down by up to 0.005 per update,
            // bouncing between 0.85 and 1. Draw turns this into an alpha from 216 to 255.
            foreach (StreetLightGlow glow in glowSpots)
            {
                //waver
                if (glow.waverDir)
                    glow.waver += 0.01f * (float)rand.NextDouble();
                else
                    glow.waver -= 0.005f * (float)rand.NextDouble();

                if (glow.waver > 1f)
                {
                    glow.waver = 1;
                    glow.waverDir = false;
                }

                if (glow.waver < 0.85f)
                {
                    glow.waver = 0.85f;
                    glow.waverDir = true;
                }

            }

        }

        /// <summary>
        /// If the volume control is in use and the controller buttons or keyboard is used
        /// XNA only allows one sound instance to be played at a time so click sound may need to be cut off
        /// because a move sound was executed.
        /// </summary>
        public void HighScoreEntry_sounds()
        {
            // Plays a menu sound only on a new press. Keys and D-pad use the hit-once helpers, and
            // the stick compares with the previous pad state across 0.2: Y going from 0.1 to 0.5
            // plays once, and staying at 0.5 plays nothing. Up and Left share one sound, Down and
            // Right the other.
            if ((XNA_Global.keyHitOnce(Keys.Up) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadUp)
                || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y > 0.2f && XNA_Global.gpsPrev.ThumbSticks.Left.Y <= 0.2f)))
            {
                Global.menuUp_sfx_inst = Global.menuUp_sfx.CreateInstance();
                Global.menuUp_sfx_inst.Play();
                Global.menuUp_sfx_inst.Volume = MathHelper.Clamp(Global.menuUp_volume * Global.masterVolume.UI_Value, 0f, 1f);
            }
            if ((XNA_Global.keyHitOnce(Keys.Down) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadDown)
                || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y < -0.2f && XNA_Global.gpsPrev.ThumbSticks.Left.Y >= -0.2f)))
            {
                Global.menuDown_sfx_inst = Global.menuDown_sfx.CreateInstance();
                Global.menuDown_sfx_inst.Play();
                Global.menuDown_sfx_inst.Volume = MathHelper.Clamp(Global.menuDown_volume * Global.masterVolume.UI_Value, 0f, 1f);
            }
            if ((XNA_Global.keyHitOnce(Keys.Right) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadRight)
                || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X > 0.2f && XNA_Global.gpsPrev.ThumbSticks.Left.X <= 0.2f)))
            {
                Global.menuDown_sfx_inst = Global.menuDown_sfx.CreateInstance();
                Global.menuDown_sfx_inst.Play();
                Global.menuDown_sfx_inst.Volume = MathHelper.Clamp(Global.menuDown_volume * Global.masterVolume.UI_Value, 0f, 1f);
            }
            if ((XNA_Global.keyHitOnce(Keys.Left) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadLeft)
                || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X < -0.2f && XNA_Global.gpsPrev.ThumbSticks.Left.X >= -0.2f)))
            {
                Global.menuUp_sfx_inst = Global.menuUp_sfx.CreateInstance();
                Global.menuUp_sfx_inst.Play();
                Global.menuUp_sfx_inst.Volume = MathHelper.Clamp(Global.menuUp_volume * Global.masterVolume.UI_Value, 0f, 1f);
            }

            // A or Enter plays the select sound; the same inputs commit the entry in Update.
            if (XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)
                || XNA_Global.keyHitOnce(Keys.Enter))
            {
                Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                Global.menuSelect_sfx_inst.Play();
                Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0f, 1f);
            }
        }

        /// <summary>
        /// Reuses the first inactive Explosion in the shared pool and adds a new one only when all
        /// are busy, so the list grows to the largest number of blasts shown at once. position is
        /// in grid cells; Draw converts it to pixels and marks the entry inactive after its last
        /// frame.
        /// </summary>
        public void addExplosion(Vector2 position)
        {
            bool check = false;

            foreach (Explosion explosion in Global.explosion)
            {
                if (!explosion.active)
                {
                    check = true;
                    explosion.position = position;
                    explosion.frame = 0;
                    explosion.active = true;
                    break;
                }
            }

            if (!check)
            {
                Explosion explosion = new Explosion();
                explosion.image = Global.explosionAni;
                explosion.position = position;
                explosion.frame = 0;
                explosion.active = true;
                Global.explosion.Add(explosion);
            }
        }

        /// <summary>
        /// Tells whether car may start a one-cell move in dir from endPos. The cell is only tested
        /// while travel is 0, so a call partway through a move returns false. The move is then
        /// refused if it would leave the grid, if any Sunday driver holds the target cell, or, when
        /// car is itself a Sunday driver, if the player holds it.
        /// </summary>
        public bool DirCheck(GameObject car, Keys dir)
        {
            bool set = false;
            int x = 0;
            int y = 0;

            if (dir == Keys.Up && car.endPos.Y - 1 >= 0)
                y = -1;

            if (dir == Keys.Down && car.endPos.Y + 1 < levelMap_MAX_Y)
                y = 1;

            if (dir == Keys.Left && car.endPos.X - 1 >= 0)
                x = -1;

            if (dir == Keys.Right && car.endPos.X + 1 < levelMap_MAX_X)
                x = 1;

            // Only None, Coin, Money, TNT and TNT_lit count as drivable; any other piece, walls
            // and street lights included, blocks.
            if (car.travel == 0)
                if (levelMap[(int)(car.endPos.X + x), (int)(car.endPos.Y + y)] == MapPiece.None
                    || levelMap[(int)(car.endPos.X + x), (int)(car.endPos.Y + y)] == MapPiece.Coin
                    || levelMap[(int)(car.endPos.X + x), (int)(car.endPos.Y + y)] == MapPiece.Money
                    || levelMap[(int)(car.endPos.X + x), (int)(car.endPos.Y + y)] == MapPiece.TNT
                    || levelMap[(int)(car.endPos.X + x), (int)(car.endPos.Y + y)] == MapPiece.TNT_lit)
                    set = true;

            // When dir pointed off the grid the offset stayed 0, so the test above looked at the
            // car's own cell and may have passed. These checks turn that case back to false.
            if (dir == Keys.Up && car.endPos.Y - 1 < 0)
                set = false;

            if (dir == Keys.Down && car.endPos.Y + 1 >= levelMap_MAX_Y)
                set = false;

            if (dir == Keys.Left && car.endPos.X - 1 < 0)
                set = false;

            if (dir == Keys.Right && car.endPos.X + 1 >= levelMap_MAX_X)
                set = false;

            //box cars in if there is another car that is on it's path
            if (set)
            {
                // For a car at (5, 3) going Right, temp is (1, 0), and any Sunday driver whose
                // startPos or endPos is (6, 3) blocks the move.
                Vector2 temp = new Vector2(x, y);

                foreach (GameObject tempSD in Global.sundayDrivers)
                {
                    if ((car.endPos + temp == tempSD.startPos || car.endPos + temp == tempSD.endPos))
                        set = false;

                    // Reference comparison: only when car is one of the Sunday drivers do the
                    // player's cells also block, so those cars steer round the player while cops
                    // and the player do not check against each other here.
                    if (car == tempSD)
                    {
                        if ((car.endPos + temp == Global.player1.startPos || car.endPos + temp == Global.player1.endPos))
                            set = false;
                    }
                }
            }

            return set;
        }

        /// <summary>
        /// Starts the move chosen by heading. endPos shifts one cell and rotation jumps to the new
        /// angle, while rotationPrev keeps the old one so Draw can turn the car as travel goes from
        /// 0 to 1. Headings map to Up −π/2, Down π/2, Left ±π and Right 0. Nothing happens when the
        /// heading is Escape or DirCheck refuses.
        /// </summary>
        public void DirMove(GameObject car)
        {
            bool check = false;

            if (car.heading == Keys.Up && check == false && DirCheck(car, car.heading))
            {
                car.endPos.Y -= 1;

                // A car at π turning Up is first relabelled −π, so the turn lerps from −π to −π/2,
                // a quarter turn, instead of from π to −π/2, three quarters the other way round.
                if (car.rotation == MathHelper.Pi)
                    car.rotation = -MathHelper.Pi;

                car.rotationPrev = car.rotation;
                car.rotation = -MathHelper.PiOver2;
                check = true;
            }
            else if (car.heading == Keys.Down && check == false && DirCheck(car, car.heading))
            {
                car.endPos.Y += 1;

                if (car.rotation == -MathHelper.Pi)
                    car.rotation = MathHelper.Pi;

                car.rotationPrev = car.rotation;
                car.rotation = MathHelper.PiOver2;
                check = true;
            }
            else if (car.heading == Keys.Left && check == false && DirCheck(car, car.heading))
            {
                car.endPos.X -= 1;

                car.rotationPrev = car.rotation;

                // Left takes π or −π by the sign of the old angle so the lerp stays short: from
                // Down (π/2) it goes to π, and from Up (−π/2) to −π.
                if (car.rotationPrev > 0)
                    car.rotation = MathHelper.Pi;
                else
                    car.rotation = -MathHelper.Pi;

                check = true;
            }
            else if (car.heading == Keys.Right && check == false && DirCheck(car, car.heading))
            {
                car.endPos.X += 1;

                car.rotationPrev = car.rotation;
                car.rotation = 0;
                check = true;
            }
        }

        /// <summary>
        /// Picks a cop's heading while it is on a cell. When the set of open directions differs
        /// from the last call, it lists the open directions that do not reverse. With a 75% chance,
        /// or always during immunity, it adds extra entries toward the player, or away from the
        /// player when activeLight is 2, then picks one at random. After a long run on one heading
        /// it picks again the same way, then tries to move.
        /// </summary>
        public void CopAI(GameObject cop)
        {
            clearDirections.Clear();

            //check to see where he can go
            cop.canGoUp = Keys.Escape;
            cop.canGoDown = Keys.Escape;
            cop.canGoLeft = Keys.Escape;
            cop.canGoRight = Keys.Escape;

            // Up and Left require the target index to be above 0, so cops never step into row 0 or
            // column 0; Down and Right only require the target to be inside the grid.
            if (cop.startPos.Y - 1 > 0 && DirCheck(cop, Keys.Up))
                cop.canGoUp = Keys.Up;

            if (cop.startPos.Y + 1 < levelMap_MAX_Y && DirCheck(cop, Keys.Down))
                cop.canGoDown = Keys.Down;

            if (cop.startPos.X - 1 > 0 && DirCheck(cop, Keys.Left))
                cop.canGoLeft = Keys.Left;

            if (cop.startPos.X + 1 < levelMap_MAX_X && DirCheck(cop, Keys.Right))
                cop.canGoRight = Keys.Right;

            int dirToGoRand;

            // Comparing with the previous call's open set means a cop in a straight corridor keeps
            // its heading and only decides again when the layout around it changes.
            if (cop.canGoUp != cop.canGoUpPrev || cop.canGoDown != cop.canGoDownPrev
                || cop.canGoLeft != cop.canGoLeftPrev || cop.canGoRight != cop.canGoRightPrev)
            {

                if (cop.canGoUp != Keys.Escape && cop.heading != Keys.Down)
                    clearDirections.Add(Keys.Up);

                if (cop.canGoDown != Keys.Escape && cop.heading != Keys.Up)
                    clearDirections.Add(Keys.Down);

                if (cop.canGoLeft != Keys.Escape && cop.heading != Keys.Right)
                    clearDirections.Add(Keys.Left);

                if (cop.canGoRight != Keys.Escape && cop.heading != Keys.Left)
                    clearDirections.Add(Keys.Right);

                // Fallback when reversing is the only way: the first open direction in Up, Down,
                // Left, Right order is used. A cop heading Up into a dead end with only Down open
                // gets Down.
                if (cop.canGoUp != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Up);

                if (cop.canGoDown != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Down);

                if (cop.canGoLeft != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Left);

                if (cop.canGoRight != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Right);

                //chance to make a better choice
                if (rand.NextDouble() > 0.25 || activeLight == 2)
                {
                    // Each test asks Global.ArcContainsAngle whether the angle from the cop to the
                    // player, as given by Global.AngleTo, lies in the arc passed for that
                    // direction. A match adds that direction while activeLight is below 2, or the
                    // opposite direction, if open, during immunity. With Up and Left listed and Up
                    // matching, the list becomes Up, Left, Up, and Up is picked two times in
                    // three.
                    if (cop.canGoUp != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi + MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos)))
                    {
                        if (activeLight < 2)
                            clearDirections.Add(Keys.Up);
                        else if (cop.canGoDown != Keys.Escape)
                            clearDirections.Add(Keys.Down);
                    }

                    if (cop.canGoDown != Keys.Escape && Global.ArcContainsAngle(MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos)))
                    {
                        if (activeLight < 2)
                            clearDirections.Add(Keys.Down);
                        else if (cop.canGoUp != Keys.Escape)
                            clearDirections.Add(Keys.Up);
                    }

                    if (cop.canGoLeft != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos))) //left
                    {
                        if (activeLight < 2)
                            clearDirections.Add(Keys.Left);
                        else if (cop.canGoRight != Keys.Escape)
                            clearDirections.Add(Keys.Right);
                    }

                    if (cop.canGoRight != Keys.Escape && Global.ArcContainsAngle(0, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos))) //right
                    {
                        if (activeLight < 2)
                            clearDirections.Add(Keys.Right);
                        else if (cop.canGoLeft != Keys.Escape)
                            clearDirections.Add(Keys.Left);
                    }
                }


                // NextDouble is below 1, so the index is always below Count; an empty list leaves
                // the heading unchanged.
                dirToGoRand = (int)(rand.NextDouble() * clearDirections.Count);
                if (clearDirections.Count > 0)
                    cop.heading = clearDirections[dirToGoRand];


            }

            // Counts consecutive calls made with an unchanged heading.
            if (cop.heading == cop.prevHeading)
                cop.numOfSameHeading++;
            else
                cop.numOfSameHeading = 0;

            //head in a different direction
            if (cop.numOfSameHeading > (int)(rand.NextDouble() * 5 + 5))
            {
                // The forced pick fires once the count exceeds a random 5 to 9. The list is not
                // cleared first, so entries from a pick made earlier in this call stay in it, and
                // the toward-player weighting is added every time, without the 75% roll.
                if (cop.canGoUp != Keys.Escape && cop.heading != Keys.Down)
                    clearDirections.Add(Keys.Up);

                if (cop.canGoDown != Keys.Escape && cop.heading != Keys.Up)
                    clearDirections.Add(Keys.Down);

                if (cop.canGoLeft != Keys.Escape && cop.heading != Keys.Right)
                    clearDirections.Add(Keys.Left);

                if (cop.canGoRight != Keys.Escape && cop.heading != Keys.Left)
                    clearDirections.Add(Keys.Right);

                if (cop.canGoUp != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Up);

                if (cop.canGoDown != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Down);

                if (cop.canGoLeft != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Left);

                if (cop.canGoRight != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Right);

                //chance to make a better choice
                if (cop.canGoUp != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi + MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos)))
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Up);
                    else if (cop.canGoDown != Keys.Escape)
                        clearDirections.Add(Keys.Down);
                }

                if (cop.canGoDown != Keys.Escape && Global.ArcContainsAngle(MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos)))
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Down);
                    else if (cop.canGoUp != Keys.Escape)
                        clearDirections.Add(Keys.Up);
                }

                if (cop.canGoLeft != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos))) //left
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Left);
                    else if (cop.canGoRight != Keys.Escape)
                        clearDirections.Add(Keys.Right);
                }

                if (cop.canGoRight != Keys.Escape && Global.ArcContainsAngle(0, MathHelper.PiOver2, Global.AngleTo(cop.startPos, Global.player1.startPos))) //right
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Right);
                    else if (cop.canGoLeft != Keys.Escape)
                        clearDirections.Add(Keys.Left);
                }


                dirToGoRand = (int)(rand.NextDouble() * clearDirections.Count);
                if (clearDirections.Count > 0)
                    cop.heading = clearDirections[dirToGoRand];

                cop.numOfSameHeading = 0;
            }


            // DirMove is only tried when some direction is open, and it still does nothing if the
            // chosen heading itself is blocked.
            if (cop.canGoUp == Keys.Up || cop.canGoDown == Keys.Down || cop.canGoLeft == Keys.Left || cop.canGoRight == Keys.Right)
                DirMove(cop);

            // Saving the open set here lets the next call tell whether the surroundings have
            // changed.
            cop.canGoUpPrev = cop.canGoUp;
            cop.canGoDownPrev = cop.canGoDown;
            cop.canGoLeftPrev = cop.canGoLeft;
            cop.canGoRightPrev = cop.canGoRight;

            cop.prevHeading = cop.heading;
        }

        /// <summary>
        /// Picks a target cell up to 5 cells from the player on each axis: a player at (10, 5) with
        /// offsets 3.7 and −2.2 gives (13.7, 2.8), truncated to (13, 2). A target off the grid, or
        /// on a cell that is not road, coin or money, cancels this attempt, and Update rolls again
        /// with a 1% chance per update.
        /// </summary>
        public void HelicopterAI()
        {
            Vector2 spot = Global.player1.startPos;

            spot.X += (float)(rand.NextDouble() * 10 - 5);
            spot.Y += (float)(rand.NextDouble() * 10 - 5);

            spot.X = (int)spot.X;
            spot.Y = (int)spot.Y;

            // Checked before indexing levelMap, since the random offset can reach past every edge.
            if ((int)spot.X < 0 || (int)spot.X >= levelMap_MAX_X || (int)spot.Y < 0 || (int)spot.Y >= levelMap_MAX_Y)
                return;

            if (levelMap[(int)spot.X, (int)spot.Y] == MapPiece.None
                    || levelMap[(int)spot.X, (int)spot.Y] == MapPiece.Coin
                    || levelMap[(int)spot.X, (int)spot.Y] == MapPiece.Money)
            {
                // The helicopter flies along the target's row from 60 cells right of it to 60
                // cells left, so at travel 0.5 the lerp is exactly over the target, which is when
                // Update drops the spikes.
                Global.helicopter.startPos.X = spot.X + 60;
                Global.helicopter.startPos.Y = spot.Y;
                Global.helicopter.endPos.X = spot.X - 60;
                Global.helicopter.endPos.Y = spot.Y;
                Global.helicopter.rotation = MathHelper.Pi;
                Global.helicopter.rotationPrev = Global.helicopter.rotation;
                Global.helicopter.travel = 0;

                Global.helicopter.active = true;

                Global.roadSpikes.startPos = spot;
                Global.roadSpikes.endPos = spot;
                // Spikes still down from a previous flight are lifted; the new ones wait,
                // inactive, on the target cell.
                Global.roadSpikes.active = false;
            }
        }

        /// <summary>
        /// Applies the CopAI decision scheme to the car passed in; Update uses it for the Sunday
        /// drivers and for the bonus item. Open directions, the comparison with the previous open
        /// set, the random pick, the forced pick after a long straight run and the final DirMove
        /// all work as in CopAI; only the entries added from the angle to the player differ.
        /// </summary>
        public void SundayDriverAI(GameObject sd)
        {
            clearDirections.Clear();

            //check to see where he can go
            sd.canGoUp = Keys.Escape;
            sd.canGoDown = Keys.Escape;
            sd.canGoLeft = Keys.Escape;
            sd.canGoRight = Keys.Escape;

            if (sd.startPos.Y - 1 > 0 && DirCheck(sd, Keys.Up))
                sd.canGoUp = Keys.Up;

            if (sd.startPos.Y + 1 < levelMap_MAX_Y && DirCheck(sd, Keys.Down))
                sd.canGoDown = Keys.Down;

            if (sd.startPos.X - 1 > 0 && DirCheck(sd, Keys.Left))
                sd.canGoLeft = Keys.Left;

            if (sd.startPos.X + 1 < levelMap_MAX_X && DirCheck(sd, Keys.Right))
                sd.canGoRight = Keys.Right;

            int dirToGoRand;

            // For the bonus item, called on every update, DirCheck reports nothing open partway
            // through a move, so the open set changes again on arrival and the item decides afresh
            // on each cell.
            if (sd.canGoUp != sd.canGoUpPrev || sd.canGoDown != sd.canGoDownPrev
                || sd.canGoLeft != sd.canGoLeftPrev || sd.canGoRight != sd.canGoRightPrev)
            {

                if (sd.canGoUp != Keys.Escape && sd.heading != Keys.Down)
                    clearDirections.Add(Keys.Up);

                if (sd.canGoDown != Keys.Escape && sd.heading != Keys.Up)
                    clearDirections.Add(Keys.Down);

                if (sd.canGoLeft != Keys.Escape && sd.heading != Keys.Right)
                    clearDirections.Add(Keys.Left);

                if (sd.canGoRight != Keys.Escape && sd.heading != Keys.Left)
                    clearDirections.Add(Keys.Right);

                if (sd.canGoUp != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Up);

                if (sd.canGoDown != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Down);

                if (sd.canGoLeft != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Left);

                if (sd.canGoRight != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Right);

                //chance to make a better choice
                if (rand.NextDouble() > 0.25 || activeLight == 2)
                {
                    // Outside ghost mode the heading away from the car is added, and in ghost
                    // mode the heading toward it, in both cases only while the way away is open.
                    if (sd.canGoUp != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi + MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos)))
                    {
                        if (activeLight < 2 && sd.canGoDown != Keys.Escape)
                            clearDirections.Add(Keys.Down);
                        else if (sd.canGoDown != Keys.Escape)
                            clearDirections.Add(Keys.Up);
                    }

                    if (sd.canGoDown != Keys.Escape && Global.ArcContainsAngle(MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos)))
                    {
                        if (activeLight < 2 && sd.canGoUp != Keys.Escape)
                            clearDirections.Add(Keys.Up);
                        else if (sd.canGoUp != Keys.Escape)
                            clearDirections.Add(Keys.Down);
                    }

                    if (sd.canGoLeft != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos))) //left
                    {
                        if (activeLight < 2 && sd.canGoRight != Keys.Escape)
                            clearDirections.Add(Keys.Right);
                        else if (sd.canGoRight != Keys.Escape)
                            clearDirections.Add(Keys.Left);
                    }

                    if (sd.canGoRight != Keys.Escape && Global.ArcContainsAngle(0, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos))) //right
                    {
                        if (activeLight < 2 && sd.canGoLeft != Keys.Escape)
                            clearDirections.Add(Keys.Left);
                        else if (sd.canGoLeft != Keys.Escape)
                            clearDirections.Add(Keys.Right);
                    }
                }



                dirToGoRand = (int)(rand.NextDouble() * clearDirections.Count);
                if (clearDirections.Count > 0)
                    sd.heading = clearDirections[dirToGoRand];


            }

            if (sd.heading == sd.prevHeading)
                sd.numOfSameHeading++;
            else
                sd.numOfSameHeading = 0;

            //head in a different direction
            if (sd.numOfSameHeading > (int)(rand.NextDouble() * 5 + 5))
            {
                // Forced pick after a long straight run, as in CopAI, again without clearing
                // entries added earlier in this call.
                if (sd.canGoUp != Keys.Escape && sd.heading != Keys.Down)
                    clearDirections.Add(Keys.Up);

                if (sd.canGoDown != Keys.Escape && sd.heading != Keys.Up)
                    clearDirections.Add(Keys.Down);

                if (sd.canGoLeft != Keys.Escape && sd.heading != Keys.Right)
                    clearDirections.Add(Keys.Left);

                if (sd.canGoRight != Keys.Escape && sd.heading != Keys.Left)
                    clearDirections.Add(Keys.Right);

                if (sd.canGoUp != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Up);

                if (sd.canGoDown != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Down);

                if (sd.canGoLeft != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Left);

                if (sd.canGoRight != Keys.Escape && clearDirections.Count == 0)
                    clearDirections.Add(Keys.Right);

                //chance to make a better choice
                if (sd.canGoUp != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi + MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos)))
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Down);
                    else if (sd.canGoDown != Keys.Escape)
                        clearDirections.Add(Keys.Up);
                }

                if (sd.canGoDown != Keys.Escape && Global.ArcContainsAngle(MathHelper.PiOver2, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos)))
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Up);
                    else if (sd.canGoUp != Keys.Escape)
                        clearDirections.Add(Keys.Down);
                }

                if (sd.canGoLeft != Keys.Escape && Global.ArcContainsAngle(MathHelper.Pi, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos))) //left
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Right);
                    else if (sd.canGoRight != Keys.Escape)
                        clearDirections.Add(Keys.Left);
                }

                if (sd.canGoRight != Keys.Escape && Global.ArcContainsAngle(0, MathHelper.PiOver2, Global.AngleTo(sd.startPos, Global.player1.startPos))) //right
                {
                    if (activeLight < 2)
                        clearDirections.Add(Keys.Left);
                    else if (sd.canGoLeft != Keys.Escape)
                        clearDirections.Add(Keys.Right);
                }


                dirToGoRand = (int)(rand.NextDouble() * clearDirections.Count);
                if (clearDirections.Count > 0)
                    sd.heading = clearDirections[dirToGoRand];

                sd.numOfSameHeading = 0;
            }


            // Moves only if some direction is open, then saves the open set and heading for the
            // next call's comparisons.
            if (sd.canGoUp == Keys.Up || sd.canGoDown == Keys.Down || sd.canGoLeft == Keys.Left || sd.canGoRight == Keys.Right)
                DirMove(sd);

            sd.canGoUpPrev = sd.canGoUp;
            sd.canGoDownPrev = sd.canGoDown;
            sd.canGoLeftPrev = sd.canGoLeft;
            sd.canGoRightPrev = sd.canGoRight;

            sd.prevHeading = sd.heading;
        }

        /// <summary>
        /// Renders the walls of levelMap once into a new back-buffer-sized render target and
        /// returns it wrapped and centred, so Draw blits one texture per frame instead of every
        /// tile. It also rebuilds glowSpots from the StreetLight cells and copies the pixels into
        /// levelColorInfo. Each call allocates a new target, so callers dispose the previous maze
        /// image first.
        /// </summary>
        public Texture2DwithFormat DrawMazeOnce()
        {
            RenderTarget2D output = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                                           graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                                           false, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                                           DepthFormat.Depth24);

            // Cleared to transparent black, so the background that Draw puts down first shows
            // through the road.
            graphics.GraphicsDevice.SetRenderTarget(output);
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            //top corner
            spriteBatch.Draw(Global.innerCorner, Global.NewVector(new Vector2(124, 60)), null, Color.White, -MathHelper.PiOver2, Global.centerImage(Global.innerCorner), Global.NewScale(scale), SpriteEffects.None, 0);

            // The border sits one cell outside the grid: corners at x 124 and 1156 and at y 60 and
            // 660, with edge pieces along y 60 and y 660 and along x 124 and x 1156, before
            // Global.NewVector maps them.
            for (int x = 0; x < levelMap_MAX_X; x++)
                spriteBatch.Draw(Global.outerHorizontal, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2, 60)), null, Color.White, 0, Global.centerImage(Global.outerHorizontal), Global.NewScale(scale), SpriteEffects.None, 0);

            //top corner
            spriteBatch.Draw(Global.innerCorner, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * levelMap_MAX_X + pieceSize / 2, 60)), null, Color.White, 0, Global.centerImage(Global.innerCorner), Global.NewScale(scale), SpriteEffects.None, 0);

            for (int y = 0; y < levelMap_MAX_Y; y++)
            {
                spriteBatch.Draw(Global.outerVertical, Global.NewVector(new Vector2(124, 48 + pieceSize + pieceSize * y + pieceSize / 2)), null, Color.White, MathHelper.Pi, Global.centerImage(Global.outerVertical), Global.NewScale(scale), SpriteEffects.None, 0);

                spriteBatch.Draw(Global.outerVertical, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * levelMap_MAX_X + pieceSize / 2, 48 + pieceSize + pieceSize * y + pieceSize / 2)), null, Color.White, 0, Global.centerImage(Global.outerVertical), Global.NewScale(scale), SpriteEffects.None, 0);
            }

            //bottom corner
            spriteBatch.Draw(Global.innerCorner, Global.NewVector(new Vector2(124, 48 + pieceSize + pieceSize * levelMap_MAX_Y + pieceSize / 2)), null, Color.White, MathHelper.Pi, Global.centerImage(Global.innerCorner), Global.NewScale(scale), SpriteEffects.None, 0);

            for (int x = 0; x < levelMap_MAX_X; x++)
                spriteBatch.Draw(Global.outerHorizontal, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2, 48 + pieceSize + pieceSize * levelMap_MAX_Y + pieceSize / 2)), null, Color.White, MathHelper.Pi, Global.centerImage(Global.outerHorizontal), Global.NewScale(scale), SpriteEffects.None, 0);

            //bottom corner
            spriteBatch.Draw(Global.innerCorner, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * levelMap_MAX_X + pieceSize / 2, 48 + pieceSize + pieceSize * levelMap_MAX_Y + pieceSize / 2)), null, Color.White, MathHelper.PiOver2, Global.centerImage(Global.innerCorner), Global.NewScale(scale), SpriteEffects.None, 0);

            // Rebuilt from the map here, so street-light glows exist only after a maze has been
            // drawn.
            glowSpots.Clear();
            //program maze here
            for (int y = 0; y < levelMap_MAX_Y; y++)
            {
                for (int x = 0; x < levelMap_MAX_X; x++)
                {
                    Texture2D image = null;
                    float rotation = 0;

                    // Each wall piece maps to one of a few shared sprites plus a rotation in
                    // quarter turns. Pieces with no case, such as None, Coin and Money, leave
                    // image null and are skipped.
                    switch (levelMap[x, y])
                    {
                        case MapPiece.Center:
                            image = Global.center;
                            rotation = 0;
                            break;

                        case MapPiece.CenterAloneBig:
                            image = Global.centerAloneBig;
                            rotation = 0;
                            break;

                        case MapPiece.CenterAloneSmall:
                            image = Global.centerAloneSmall;
                            rotation = 0;
                            break;


                        case MapPiece.TopLeft:
                            image = Global.outerCorner;
                            rotation = MathHelper.Pi;
                            break;

                        case MapPiece.TopRight:
                            image = Global.outerCorner;
                            rotation = MathHelper.PiOver2;
                            break;

                        case MapPiece.BottomLeft:
                            image = Global.outerCorner;
                            rotation = MathHelper.Pi + MathHelper.PiOver2;
                            break;

                        case MapPiece.BottomRight:
                            image = Global.outerCorner;
                            rotation = 0;
                            break;

                        case MapPiece.CornerTopLeft:
                            image = Global.innerCorner;
                            rotation = MathHelper.PiOver2;
                            break;

                        case MapPiece.CornerTopRight:
                            image = Global.innerCorner;
                            rotation = MathHelper.Pi;
                            break;

                        case MapPiece.CornerBottomLeft:
                            image = Global.innerCorner;
                            rotation = 0;
                            break;

                        case MapPiece.CornerBottomRight:
                            image = Global.innerCorner;
                            rotation = -MathHelper.PiOver2;
                            break;



                        case MapPiece.HorizontalTop:
                            image = Global.outerHorizontal;
                            rotation = MathHelper.Pi;
                            break;

                        case MapPiece.HorizontalBottom:
                            image = Global.outerHorizontal;
                            rotation = 0;
                            break;

                        case MapPiece.VerticalLeft:
                            image = Global.outerVertical;
                            rotation = 0;
                            break;

                        case MapPiece.VerticalRight:
                            image = Global.outerVertical;
                            rotation = MathHelper.Pi;
                            break;



                        case MapPiece.JunctionUp:
                            image = Global.singleJunction;
                            rotation = MathHelper.Pi;
                            break;

                        case MapPiece.JunctionDown:
                            image = Global.singleJunction;
                            rotation = 0;
                            break;

                        case MapPiece.JunctionLeft:
                            image = Global.singleJunction;
                            rotation = MathHelper.PiOver2;
                            break;

                        case MapPiece.JunctionRight:
                            image = Global.singleJunction;
                            rotation = -MathHelper.PiOver2;
                            break;



                        case MapPiece.SingleWallVertical:
                            image = Global.singleWall;
                            rotation = 0;
                            break;

                        case MapPiece.SingleWallHorizontal:
                            image = Global.singleWall;
                            rotation = MathHelper.PiOver2;
                            break;


                        case MapPiece.SingleCross:
                            image = Global.singleCross;
                            rotation = 0;
                            break;


                        case MapPiece.SingleCornerTopLeft:
                            image = Global.singleCorner;
                            rotation = MathHelper.Pi;
                            break;

                        case MapPiece.SingleCornerTopRight:
                            image = Global.singleCorner;
                            rotation = -MathHelper.PiOver2;

                            break;

                        case MapPiece.SingleCornerBottomLeft:
                            image = Global.singleCorner;
                            rotation = MathHelper.PiOver2;
                            break;

                        case MapPiece.SingleCornerBottomRight:
                            image = Global.singleCorner;
                            rotation = 0;
                            break;



                        case MapPiece.SingleEndCapUp:
                            image = Global.singleEndCap;
                            rotation = MathHelper.Pi;
                            break;

                        case MapPiece.SingleEndCapDown:
                            image = Global.singleEndCap;
                            rotation = 0;
                            break;

                        case MapPiece.SingleEndCapLeft:
                            image = Global.singleEndCap;
                            rotation = MathHelper.PiOver2;
                            break;

                        case MapPiece.SingleEndCapRight:
                            image = Global.singleEndCap;
                            rotation = -MathHelper.PiOver2;
                            break;



                        case MapPiece.SingleTUp:
                            image = Global.singleT;
                            rotation = -MathHelper.PiOver2;
                            break;

                        case MapPiece.SingleTDown:
                            image = Global.singleT;
                            rotation = MathHelper.PiOver2;
                            break;

                        case MapPiece.SingleTLeft:
                            image = Global.singleT;
                            rotation = MathHelper.Pi;
                            break;

                        case MapPiece.SingleTRight:
                            image = Global.singleT;
                            rotation = 0;
                            break;

                        // A street light is drawn at once as a centre tile with the lamp on top at
                        // double scale, and its pixel centre is stored for the glow. image stays
                        // null, so the general draw below adds nothing for it.
                        case MapPiece.StreetLight:
                            spriteBatch.Draw(Global.center, new Vector2(Global.NewX(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2), Global.NewY(48 + pieceSize + pieceSize * y + pieceSize / 2)), null, Color.White, 0f, Global.centerImage(Global.center), Global.NewScale(scale), SpriteEffects.None, 0f);
                            spriteBatch.Draw(Global.streetLight, new Vector2(Global.NewX(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2), Global.NewY(48 + pieceSize + pieceSize * y + pieceSize / 2 )), null, Color.White, 0f, Global.centerImage(Global.streetLight), Global.NewScale(scale * 2), SpriteEffects.None, 0f);
                            StreetLightGlow glowTemp = new StreetLightGlow();
                            glowTemp.position = new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2, 48 + pieceSize + pieceSize * y + pieceSize / 2);
                            glowSpots.Add(glowTemp);
                            break;
                    }

                    // Same cell-centre formula as the rest of the file, passed through NewX and
                    // NewY instead of NewVector.
                    if (levelMap[x, y] != MapPiece.None && image != null)
                        spriteBatch.Draw(image, new Vector2(Global.NewX(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2), Global.NewY(48 + pieceSize + pieceSize * y + pieceSize / 2)), null, Color.White, rotation, Global.centerImage(image), Global.NewScale(scale), SpriteEffects.None, 0);
                    
                }
            }

            spriteBatch.End();
            // The target is unbound before its pixels are read back.
            graphics.GraphicsDevice.SetRenderTarget(null);

            Debug.WriteLine(levelColorInfo.Length);

            try
            {
                // If GetData throws, for example when the array length differs from the target's
                // pixel count, only a debug line is written and the maze is still returned.
                output.GetData<Color>(levelColorInfo);
            }
            catch
            {
                Debug.WriteLine("maze wasn't drawn");
            }

            Texture2DwithFormat final = new Texture2DwithFormat(graphics, true);
            // The placeholder texture is disposed at once and the render target itself becomes the
            // image, so the returned wrapper owns the target.
            final.image = new Texture2D(graphics.GraphicsDevice, output.Width, output.Height);
            final.image.Dispose();
            final.image = output;
            final.setPositionToCenterScreen();
            final.setOriginToCenterImage();

            return final;
        }

        /// <summary>
        /// Composes one frame into outputScreen and returns it wrapped in results for the caller to
        /// draw. Layers go in batches: the alpha-blended scene (background, spikes, cached maze,
        /// items, cars, bonus item, darkness), additive cop lights and headlights, the police
        /// station, additive glows and TNT sparks, then explosions, the helicopter, text and
        /// overlays. It also recounts totalCoins and advances explosion frames, so Update's
        /// level-complete test depends on Draw having run.
        /// </summary>
        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            // Until the first-load reset in Update has run, a blank screen stands in for the
            // scene.
            if (Global.gamePlay1stLoad) //one time delay upon first game from the menu screen
                return Global.blankScreen;

            // The pause image is fetched before this method switches render targets, and it is
            // drawn over everything near the end.
            if (Global.gameState[Global.currentIndex] == GameState.Pause)
                showPauseScreen = Global.pauseScreen.Draw(gameTime);

            //count down timer
            if (Global.gameState[Global.currentIndex] != GameState.Pause)
                demoTimer += 0.016666668f;

            // demoTimer gains a fixed 1/60 per Draw outside Pause and stops at totalDemoTime.
            if (demoTimer > Global.totalDemoTime)
                demoTimer = Global.totalDemoTime;


            // Lit charges are gathered again in the item pass below and drawn in a later additive
            // batch.
            sparkSpots.Clear();

            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            spriteBatch.Draw(Global.level, viewAreaRect, Color.White);

            //draw roadspikes
            if (Global.roadSpikes.active)
            {
                // The spike sprite sits at 146 + 24x, 2 pixels left of the cell centre, at scale
                // 0.4.
                spriteBatch.Draw(Global.roadSpikesBright.image, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * Global.roadSpikes.startPos.X + 10, 48 + pieceSize + pieceSize * Global.roadSpikes.startPos.Y + pieceSize / 2)), null, Color.White, 0f, Global.centerImage(Global.roadSpikesBright.image), Global.NewScale(scale - 0.1f), SpriteEffects.None, 0);
            }

            //draw maze once
            spriteBatch.Draw(Global.mazeDisplay.image, Global.mazeDisplay.position, new Rectangle?(Global.mazeDisplay.sourceRectangle), Global.mazeDisplay.color, Global.mazeDisplay.rotation, Global.mazeDisplay.origin, Global.mazeDisplay.scaleV, Global.mazeDisplay.spriteEffects, Global.mazeDisplay.layerdepth);


            //draw maze things
            totalCoins = 0;

            // Walks the grid for items that change: coins are counted for Update's level-complete
            // test, money uses the shared moneyFrame animation, TNT and lit TNT share one sprite
            // with lit cells queued for sparks, and a PoliceStation cell only records where the
            // station goes.
            for (int y = 0; y < levelMap_MAX_Y; y++)
            {
                for (int x = 0; x < levelMap_MAX_X; x++)
                {
                    switch (levelMap[x, y])
                    {
                        case MapPiece.Coin:
                            totalCoins++;
                            spriteBatch.Draw(Global.coin, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2, 48 + pieceSize + pieceSize * y + pieceSize / 2)), null, Color.White, 0f, Global.centerImage(Global.coin), Global.NewScale(0.85f), SpriteEffects.None, 0);
                            break;

                        case MapPiece.Money:
                            Global.moneySign.DrawFrame(spriteBatch, (int)moneyFrame, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2 - 1, 48 + pieceSize + pieceSize * y + pieceSize / 2 - 2)), SpriteEffects.None, 0, Global.NewScale(0.25f), 0, Color.White);
                            break;

                        case MapPiece.PoliceStation:
                            // Top-left corner of the station image at (134 + 24x, 72 + 24y), since
                            // it is drawn later with a zero origin.
                            Global.policeStation.startPos = new Vector2(124 + pieceSize / 2 + pieceSize * x - 2, 48 + pieceSize + pieceSize * y + pieceSize / 2 - 12);
                            Global.policeStation.active = true;
                            break;

                        case MapPiece.TNT:
                            spriteBatch.Draw(Global.tnt, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2, 48 + pieceSize + pieceSize * y + pieceSize / 2 - 2)), null, Color.White, 0f, Global.centerImage(Global.tnt), Global.NewScale(0.9f), SpriteEffects.None, 0);
                            break;

                        case MapPiece.TNT_lit:
                            spriteBatch.Draw(Global.tnt, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2, 48 + pieceSize + pieceSize * y + pieceSize / 2 - 2)), null, Color.White, 0f, Global.centerImage(Global.tnt), Global.NewScale(0.9f), SpriteEffects.None, 0);
                            sparkSpots.Add(new Vector2(124 + pieceSize / 2 + pieceSize * x + pieceSize / 2, 48 + pieceSize + pieceSize * y + pieceSize / 2 - 2));
                            break;
                    }
                }
            }

            //draw cops
            foreach (GameObject tempCop in Global.cops)
            {
                GameObject cop = tempCop;

                // Inactive-tier cops are hidden as well as frozen.
                if ((levelNum - 1) / maxLevelNum < cop.activateLevel)
                    continue;

                Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * cop.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * cop.startPos.Y + pieceSize / 2);
                Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * cop.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * cop.endPos.Y + pieceSize / 2);

                // Position and rotation are lerped by travel: travel 0.5 between cells (3, 4) and
                // (4, 4) puts the cop at x 232, halfway between 220 and 244. WrapAngle keeps the
                // lerped angle within −π to π.
                spriteBatch.Draw(cop.image, Global.NewVector(Vector2.Lerp(pos, posEnd, cop.travel)), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(cop.rotationPrev, cop.rotation, cop.travel)), Global.centerImage(cop.image), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);
            }

            //draw sunday
            foreach (GameObject tempSundayDriver in Global.sundayDrivers)
            {
                Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * tempSundayDriver.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * tempSundayDriver.startPos.Y + pieceSize / 2);
                Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * tempSundayDriver.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * tempSundayDriver.endPos.Y + pieceSize / 2);

                spriteBatch.Draw(tempSundayDriver.image, Global.NewVector(Vector2.Lerp(pos, posEnd, tempSundayDriver.travel)), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(tempSundayDriver.rotationPrev, tempSundayDriver.rotation, tempSundayDriver.travel)), Global.centerImage(tempSundayDriver.image), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);
            }

            //draw player1
            if (Global.player1.active)
            {
                Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * Global.player1.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.player1.startPos.Y + pieceSize / 2);
                Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * Global.player1.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.player1.endPos.Y + pieceSize / 2);

                // The glow ring is centred using the player's image for its origin, drawn at the
                // player's position and angle.
                if (isFlashing)
                    spriteBatch.Draw(Global.glowRing.image, Global.NewVector(Vector2.Lerp(pos, posEnd, Global.player1.travel)), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(Global.player1.rotationPrev, Global.player1.rotation, Global.player1.travel)), Global.centerImage(Global.player1.image), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);

                spriteBatch.Draw(Global.player1.image, Global.NewVector(Vector2.Lerp(pos, posEnd, Global.player1.travel)), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(Global.player1.rotationPrev, Global.player1.rotation, Global.player1.travel)), Global.centerImage(Global.player1.image), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);
            }

            // v is the bonus item's scale: 0.5 normally, and 0.5 × bonusGrow during the pickup
            // pop, so it swells from 0.5 to 2.5 over 0.4 seconds while still drawn after the item
            // went inactive.
            Vector2 v = new Vector2(scale, scale);
            if (Global.bonusGrow < 5f)
                v *= Global.bonusGrow;

            //draw bonus item
            if (Global.bonusObj.active || Global.bonusGrow < 5f)
            {
                Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * Global.bonusObj.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.bonusObj.startPos.Y + pieceSize / 2);
                Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * Global.bonusObj.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.bonusObj.endPos.Y + pieceSize / 2);
                pos += new Vector2(Global.bonusWaver, Global.bonusWaver);
                posEnd += new Vector2(Global.bonusWaver, Global.bonusWaver);
                spriteBatch.Draw(Global.bonusObj.image, Global.NewVector(Vector2.Lerp(pos, posEnd, Global.bonusObj.travel)), null, Color.White, 0, Global.centerImage(Global.bonusObj.image), Global.NewVector(v), SpriteEffects.None, 0);
            }

            if (isDark)
            {
                // Darkness overlay at alpha 200 of 255 over the whole view.
                alpha = Color.White;
                alpha.A = (byte)200;
                spriteBatch.Draw(Global.darkness, viewAreaRect, alpha);
            }

            spriteBatch.End();




            // Additive blending brightens whatever lies below, which this batch uses for lights.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);

            //cop lights
            foreach (GameObject tempCop in Global.cops)
            {
                GameObject cop = tempCop;

                if ((levelNum - 1) / maxLevelNum < cop.activateLevel)
                    continue;

                Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * cop.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * cop.startPos.Y + pieceSize / 2);
                Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * cop.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * cop.endPos.Y + pieceSize / 2);

                // No cop light is drawn while activeLight is 2.
                if (activeLight >= 0 && activeLight < 2)
                    spriteBatch.Draw(Global.lights[activeLight], Global.NewVector(Vector2.Lerp(pos, posEnd, cop.travel)), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(cop.rotationPrev, cop.rotation, cop.travel)), Global.centerImage(Global.lights[activeLight]), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);

                if (isDark)
                {
                    //car headlights
                    Vector2 circleSpot = new Vector2((float)Math.Cos(MathHelper.Lerp(cop.rotationPrev, cop.rotation, cop.travel)), (float)Math.Sin(MathHelper.Lerp(cop.rotationPrev, cop.rotation, cop.travel)));
                    // Headlights sit 40 pixels ahead along the lerped heading: rotation 0 gives
                    // (40, 0), and π/2 gives (0, 40), which is below the car in screen space.
                    circleSpot *= 40;

                    spriteBatch.Draw(Global.headLights, Global.NewVector(Vector2.Lerp(pos, posEnd, cop.travel) + circleSpot), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(cop.rotationPrev, cop.rotation, cop.travel)), Global.centerImage(Global.headLights), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);
                }
            }

            //sd lights
            if (isDark)
            {
                // On dark levels every Sunday driver and a visible player also get headlights.
                foreach (GameObject tempSundayDriver in Global.sundayDrivers)
                {
                    Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * tempSundayDriver.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * tempSundayDriver.startPos.Y + pieceSize / 2);
                    Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * tempSundayDriver.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * tempSundayDriver.endPos.Y + pieceSize / 2);

                    //car headlights
                    Vector2 circleSpot = new Vector2((float)Math.Cos(MathHelper.Lerp(tempSundayDriver.rotationPrev, tempSundayDriver.rotation, tempSundayDriver.travel)), (float)Math.Sin(MathHelper.Lerp(tempSundayDriver.rotationPrev, tempSundayDriver.rotation, tempSundayDriver.travel)));
                    circleSpot *= 40;

                    spriteBatch.Draw(Global.headLights, Global.NewVector(Vector2.Lerp(pos, posEnd, tempSundayDriver.travel) + circleSpot), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(tempSundayDriver.rotationPrev, tempSundayDriver.rotation, tempSundayDriver.travel)), Global.centerImage(Global.headLights), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);
                }

                if (Global.player1.active)
                {
                    Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * Global.player1.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.player1.startPos.Y + pieceSize / 2);
                    Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * Global.player1.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.player1.endPos.Y + pieceSize / 2);

                    //car headlights
                    Vector2 circleSpot = new Vector2((float)Math.Cos(MathHelper.Lerp(Global.player1.rotationPrev, Global.player1.rotation, Global.player1.travel)), (float)Math.Sin(MathHelper.Lerp(Global.player1.rotationPrev, Global.player1.rotation, Global.player1.travel)));
                    circleSpot *= 40;

                    spriteBatch.Draw(Global.headLights, Global.NewVector(Vector2.Lerp(pos, posEnd, Global.player1.travel) + circleSpot), null, Color.White, MathHelper.WrapAngle(MathHelper.Lerp(Global.player1.rotationPrev, Global.player1.rotation, Global.player1.travel)), Global.centerImage(Global.headLights), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);
                }
            }

            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            //draw police
            if (Global.policeStation.active)
            {
                Color policeStationColor = Color.White;
                if (isDark)
                {
                    // On dark levels the station is tinted 255 − 200 = 55 in each colour channel
                    // and kept fully opaque.
                    policeStationColor.R = (byte)(255 - alpha.A);
                    policeStationColor.G = (byte)(255 - alpha.A);
                    policeStationColor.B = (byte)(255 - alpha.A);
                    policeStationColor.A = 255;
                }
                spriteBatch.Draw(Global.policeStation.image, Global.NewVector(Global.policeStation.startPos), null, policeStationColor, 0, Vector2.Zero, Global.NewVector(new Vector2(1.152f, 1.1f)), SpriteEffects.None, 0);
            }

            spriteBatch.End();



            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
            //draw glow for street lights
            if (isDark)
            {
                Color color = Color.White;

                foreach (StreetLightGlow glow in glowSpots)
                {
                    // Glow alpha follows waver: 0.9 gives 229.
                    color.A = (byte)(255 * glow.waver);

                    spriteBatch.Draw(Global.lightGlow, Global.NewVector(glow.position), null, color, 0, Global.centerImage(Global.lightGlow), Global.NewVector(new Vector2(3f, 3f)), SpriteEffects.None, 0);
                }
            }

            foreach (Vector2 position in sparkSpots)
            {
                Global.tntSparks.DrawFrame(spriteBatch, (int)tntFrame, Global.NewVector(position), SpriteEffects.None, 0, Global.NewScale(0.9f), 0, Color.White);
            }

            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
            //draw explosions & car close ups
            foreach (Explosion explosion in Global.explosion)
            {
                if (explosion.active)
                {
                    // Explosions advance 20 frames per second of game time here in Draw and switch
                    // off once past the last frame, which frees the slot for addExplosion.
                    explosion.image.DrawFrame(spriteBatch, (int)explosion.frame, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * explosion.position.X + pieceSize / 2 - 1, 48 + pieceSize + pieceSize * explosion.position.Y + pieceSize / 2 - 2)), SpriteEffects.None, 0, Global.NewScale(1), 0, Color.White);

                    if (explosion.frame <= explosion.image.FrameCount())
                        explosion.frame += (float)gameTime.ElapsedGameTime.TotalSeconds * 20;

                    if (explosion.frame > explosion.image.FrameCount())
                        explosion.active = false;
                }
            }

            Color heliBrightness = Color.White;
            if (isDark)
            {
                // The helicopter is drawn at half brightness on dark levels.
                heliBrightness.R = (byte)128;
                heliBrightness.G = (byte)128;
                heliBrightness.B = (byte)128;
                heliBrightness.A = (byte)255;
            }

            //draw helicopter
            if (Global.helicopter.active)
            {
                Vector2 pos = new Vector2(124 + pieceSize / 2 + pieceSize * Global.helicopter.startPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.helicopter.startPos.Y + pieceSize / 2);
                Vector2 posEnd = new Vector2(124 + pieceSize / 2 + pieceSize * Global.helicopter.endPos.X + pieceSize / 2, 48 + pieceSize + pieceSize * Global.helicopter.endPos.Y + pieceSize / 2);

                // rotation and rotationPrev are both π, so the lerp gives π whatever the factor.
                spriteBatch.Draw(Global.helicopter.image, Global.NewVector(Vector2.Lerp(pos, posEnd, Global.helicopter.travel)), null, heliBrightness, MathHelper.WrapAngle(MathHelper.Lerp(Global.helicopter.rotationPrev, Global.helicopter.rotation, Global.player1.travel)), Global.centerImage(Global.helicopter.image), Global.NewVector(new Vector2(1, 1)), SpriteEffects.None, 0);
            }

            //draw UI
            string temp = "Score: " + String.Format("{0:000,000,000}", Global.score) + "    Level: " + levelNum;
            // The score is padded to nine digits with group separators, so 1234 shows as
            // 000,001,234, and halving the measured size centres the text on x 370.
            Vector2 center = Global.fontb.MeasureString(temp);
            center /= 2;
            spriteBatch.DrawString(Global.fontb, temp, Global.NewVector(new Vector2(370, Global.fontb.LineSpacing / 2f + 30)), Color.White, 0, center, Global.NewVector(new Vector2(1, 1)), SpriteEffects.None, 0);

            //show remaining lives
            for (int i = 0; i < Global.player1.lives; i++)
            {
                // Life icons run leftward from x 1105, 60 pixels apart, so five lives end at x
                // 865.
                spriteBatch.Draw(Global.player1.image, Global.NewVector(new Vector2(1055 + 50 - i * 60, 45)), null, Color.White, 0, Global.centerImage(Global.player1.image), Global.NewVector(new Vector2(scale - 0.1f, scale - 0.1f)), SpriteEffects.None, 0);
            }

            //show tnt charges
            for (int i = 0; i < numOfTNT; i++)
            {
                // TNT icons run leftward from x 1110, 35 pixels apart, so 28 charges end at x 165.
                spriteBatch.Draw(Global.tnt, Global.NewVector(new Vector2(1110 - i * 35, 675)), null, Color.White, 0, Global.centerImage(Global.tnt), Global.NewScale(0.9f), SpriteEffects.None, 0);
            }

            // Trial status is read from the Guide on every call, so buying the game ends demo mode
            // without a restart.
            if (Guide.IsTrialMode)
            {
                Global.isDemoMode = true;
            }
            else
            {
                Global.isDemoMode = false;
            }

            if (Global.isDemoMode)
            {
                // Remaining time rounded and shown with at least three digits: 116.4 seconds left
                // shows as 116.
                temp = "Demo Timer: " + String.Format("{0:000}", Global.totalDemoTime - demoTimer) + " seconds left";
                center = Global.font.MeasureString(temp);
                center /= 2;
                spriteBatch.DrawString(Global.font, temp, Global.centerScreen + new Vector2(0, 297), Color.White, 0, center, 0.5f, SpriteEffects.None, 0);
            }

            if (busted.active)
            {
                // Both messages are drawn at the capture cell and scaled by busted.frame, so the
                // text grows from nothing to double size while the colours swap.
                spriteBatch.DrawString(Global.font, busted.message1, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * busted.position.X + pieceSize / 2, 48 + pieceSize + pieceSize * busted.position.Y + pieceSize / 2)), busted.color1, 0, busted.offset1, Global.NewScale(busted.frame), SpriteEffects.None, 0);
                spriteBatch.DrawString(Global.font, busted.message2, Global.NewVector(new Vector2(124 + pieceSize / 2 + pieceSize * busted.position.X + pieceSize / 2, 48 + pieceSize + pieceSize * busted.position.Y + pieceSize / 2)), busted.color2, 0, busted.offset2, Global.NewScale(busted.frame), SpriteEffects.None, 0);
            }

            if (Global.gameOver)
            {
                spriteBatch.Draw(Global.gameOverImage, Global.NewVector(Global.centerScreen), null, Color.White, 0, Global.centerImage(Global.gameOverImage), Global.NewVector(Vector2.One), SpriteEffects.None, 0);
                if(highScoreEntryDisplay)
                    highScoreEntry.Draw();
            }

            if (Global.gameState[Global.currentIndex] == GameState.Pause)
            {
                spriteBatch.Draw(showPauseScreen.image, Global.NewVector(showPauseScreen.position), new Rectangle?(showPauseScreen.sourceRectangle), showPauseScreen.color, showPauseScreen.rotation, showPauseScreen.origin, Global.NewVector(showPauseScreen.scaleV), showPauseScreen.spriteEffects, showPauseScreen.layerdepth);
            }

            //draw pre-post game interface
            if (isPreGame || isPostGame)
            {
                // Countdown banner: ready while at least 1 second is left, go for the last second.
                // Each sound plays on the first frame its banner shows.
                if (isPreGame)
                {
                    if (preGameTimer < 1)
                    {
                        if (!goSFXHasPlayed)
                        {
                            Global.go_sfx_inst = Global.go_sfx.CreateInstance();
                            Global.go_sfx_inst.Play();
                            // Go plays at the master volume and ready at twice it, both clamped to
                            // 1.
                            Global.go_sfx_inst.Volume = MathHelper.Clamp(1 * Global.masterVolume.UI_Value, 0f, 1f);
                            goSFXHasPlayed = true;
                        }
                        spriteBatch.Draw(Global.goGraphic, Global.NewVector(Global.centerScreen), null, Color.White, 0, Global.centerImage(Global.goGraphic), Global.NewVector(Vector2.One), SpriteEffects.None, 0);
                    }
                    else
                    {
                        if (!readySFXHasPlayed)
                        {
                            Global.ready_sfx_inst = Global.ready_sfx.CreateInstance();
                            Global.ready_sfx_inst.Play();
                            Global.ready_sfx_inst.Volume = MathHelper.Clamp(2 * Global.masterVolume.UI_Value, 0f, 1f);
                            readySFXHasPlayed = true;
                        }

                        spriteBatch.Draw(Global.readyGraphic, Global.NewVector(Global.centerScreen), null, Color.White, 0, Global.centerImage(Global.readyGraphic), Global.NewVector(Vector2.One), SpriteEffects.None, 0);
                    }
                }

                if (isPostGame)
                {
                    spriteBatch.Draw(Global.levelCompleteGraphic, Global.NewVector(Global.centerScreen), null, Color.White, 0, Global.centerImage(Global.levelCompleteGraphic), Global.NewVector(Vector2.One), SpriteEffects.None, 0);
                }
            }

            spriteBatch.End();

            // Unbinding returns drawing to the back buffer, where the caller can use the finished
            // target.
            graphics.GraphicsDevice.SetRenderTarget(null);

            // Position and origin are centred on every call before the wrapper is handed back.
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();

            return results;
        }
    }

}
