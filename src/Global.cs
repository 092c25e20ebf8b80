/*
 * Holds state shared by the whole game as public static fields, plus a few helpers. Game1 and the
 * screens write references here: the graphics manager, content, sprite batch, screen objects,
 * textures, fonts, sounds with their base volumes, game objects and input flags, most of them null
 * until assigned. The three-slot gameState array decides which screen shows and which one a fade
 * leads to. The helpers rescale 1280x720 layout coordinates to the back buffer and compute and
 * test angles. MusicHandling, which Game1.Update calls each frame after loading, picks, loops and
 * balances the music.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using EasyStorage;
using Microsoft.Xna.Framework.Media;

#region Notes
//------------------------------------------------------------------------------//
//-  PROJECT:   COPS-N-ROBBERS    				                                -//
//-  FILE:      GLOBAL.CS                                                       -//
//-  PURPOSE:   GLOBAL VARIABLES SHARED BY ALL CLASSES IN THE PROJECT           -//
//------------------------------------------------------------------------------//
#endregion

namespace Cops_N_Robbers
{
    public static class Global
    {
        public static TouchCollection touchCollection;
        public static TouchLocation touchLocation;

        #region Vector2's
        //////////////////////////////////////////////////////////////////////////
        // VECTOR2'S
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Vector2 menuLocationPlay;
        public static Vector2 menuLocationOptions;
        public static Vector2 menuLocationExit;
        public static int selectedItem;

        #region Bools, Floats, Ints
        //////////////////////////////////////////////////////////////////////////
        // BOOL, FLOAT, INT
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static bool saveDevice_is_set = false;
        /// <summary>
        /// Set by the device-selected handler in Game1 and cleared by its cancel and disconnect
        /// handlers; saveDevice_is_set records that a choice was made.
        /// </summary>
        public static IAsyncSaveDevice saveDevice;                  
        /// <summary>
        /// The file name and the container name share the same string.
        /// </summary>
        public static string fileName_options = "Cops_N_Robbers_Highscores";    
        public static string containerName = "Cops_N_Robbers_Highscores";       
        public static bool windowActive;
        public static bool isDemoMode = false;
        /// <summary>
        /// 60 * 5 = 300, the demo length in seconds.
        /// </summary>
        public static float totalDemoTime = 60 * 5; // 5 minutes
        #region Game References
        //////////////////////////////////////////////////////////////////////////
        // GAME REFERENCES
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Game1 mainGame;
        /// <summary>
        /// Assigned in Game1's constructor; NewX, NewY and NewVector read its preferred back-buffer
        /// size.
        /// </summary>
        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;
        public static ContentManager content;
        /// <summary>
        /// Half the viewport, which is (640, 360) at 1280x720; it is set in Game1.Initialize.
        /// </summary>
        public static Vector2 centerScreen;

        #region GameStates
        //////////////////////////////////////////////////////////////////////////
        // GAMESTATES
        //--------------------------------------------------------------------------
        // 0 - Current
        // 1 - Buffer
        // 2 - gameState_0 (Mainly used for transition effect)
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static GameState[] gameState = new GameState[3];
        public static int currentIndex = 0;
        /// <summary>
        /// Holds slot 1 of gameState as it was at the end of the last Update, and MusicHandling
        /// compares against it to spot a screen change. In gameState, slot 0 holds Transition while
        /// a fade runs, slot 1 the screen shown and slot 2 the fade's target.
        /// </summary>
        public static GameState gameStatePrev;
        /// <summary>
        /// Read by Game1.Update, which exits only while the start screen shows with no transition.
        /// </summary>
        public static bool exitGame;
        public static bool gamePlayScreenReset;
        public static int loadStep;
        /// <summary>
        /// Until this is true, Game1 updates only the loading screen and draws it on top of
        /// everything.
        /// </summary>
        public static bool loadComplete;
        /// <summary>
        /// Per-pad flags set once in Game1.Initialize; Update polls only the pads flagged here.
        /// </summary>
        public static bool[] activeControllers = new bool[4];
        public static bool[] controllerWasActive = new bool[4];
        public static Vector2 gamePadMouseOffset;
        public static Texture2DwithFormat mousePointer;

        #region Various Screens
        //////////////////////////////////////////////////////////////////////////
        // VARIOUS SCREENS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static StartScreen startScreen;
        public static LoadingScreen loadingScreen;
        public static HighScoreScreen highScoreScreen;
        public static InstructionScreen instructionScreen;
        public static DialogueBoxScreen dialogueBoxScreen;
        public static GamePlayScreen gamePlayScreen;
        public static PauseScreen pauseScreen;
        public static CreditScreen creditScreen;

        #region Sliders
        //////////////////////////////////////////////////////////////////////////
        // SLIDERS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static SliderBar masterVolume;

        #region Music
        //////////////////////////////////////////////////////////////////////////
        // MUSIC
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static float music_volume = 0.45f;
        /// <summary>
        /// Which kind of track is marked as playing, so MusicHandling does not restart a track that
        /// is already playing.
        /// </summary>
        public static SongPlaying songPlaying;
        public static Song music_StartScreen;
        /// <summary>
        /// Three gameplay tracks; MusicHandling picks among them by index 0 to 2.
        /// </summary>
        public static Song[] songList = new Song[3];
        /// <summary>
        /// Index into songList of the current gameplay track.
        /// </summary>
        public static int whichSong;
        /// <summary>
        /// Length of the current track; MusicHandling treats a play position at or past it as the
        /// end.
        /// </summary>
        public static TimeSpan duration;

        #region Texture2DwithFormats
        //////////////////////////////////////////////////////////////////////////
        // TEXTURE2DwithFORMAT'S
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Texture2DwithFormat blankScreen;
        /// <summary>
        /// Texture that Draw shows as the current screen, faded by Game1's alpha.
        /// </summary>
        public static Texture2DwithFormat primaryScreen;
        /// <summary>
        /// Texture drawn beneath the current screen during a transition.
        /// </summary>
        public static Texture2DwithFormat backScreen;
        /// <summary>
        /// Splash texture, used whenever no screen state matches.
        /// </summary>
        public static Texture2DwithFormat defaultScreen;
        public static Texture2DwithFormat startPic;

        #region Fonts
        //////////////////////////////////////////////////////////////////////////
        // FONTS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static SpriteFont font;
        public static SpriteFont fontb;

        #region Textures
        //////////////////////////////////////////////////////////////////////////
        // TEXTURES
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Texture2D textBox;
        public static Texture2D menuBox;
        public static Texture2D blackSquare;
        public static Texture2D redButton;
        public static Texture2D blueButton;
        public static Texture2D purpleButton;
        public static Texture2D readyGraphic;
        public static Texture2D goGraphic;
        public static Texture2D levelCompleteGraphic;

        #region Sound Effects
        //////////////////////////////////////////////////////////////////////////
        // SOUND EFFECTS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static float menuUp_volume = 0.40f; //0-1
        public static SoundEffect menuUp_sfx;
        public static SoundEffectInstance menuUp_sfx_inst;
        public static float menuDown_volume = 0.40f; //0-1
        public static SoundEffect menuDown_sfx;
        public static SoundEffectInstance menuDown_sfx_inst;
        public static float menuSelect_volume = 0.40f; //0-1
        public static SoundEffect menuSelect_sfx;
        public static SoundEffectInstance menuSelect_sfx_inst;

        #region Bools
        //////////////////////////////////////////////////////////////////////////
        // BOOLS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static bool isExitConfirmed = false;

        #region GamePlayScreen Global Variables
        //////////////////////////////////////////////////////////////////////////
        // GAMEPLAYSCREEN GLOBAL VARIABLES
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static bool gamePlay1stLoad;
        public static int score;
        public static bool gameOver;
        public static Texture2D gameOverImage;
        public static Texture2DwithFormat mazeDisplay;
        public static Keys lastDirHit;

        #region GamePlayScreen Sound Effects
        //////////////////////////////////////////////////////////////////////////
        // GAMEPLAYSCREEN SOUND EFFECTS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static float coin_volume = 0.20f; //0-1
        public static SoundEffect coin_sfx;
        public static SoundEffectInstance coin_sfx_inst;
        public static float cashRegister_volume = 0.7f; //0-1
        public static SoundEffect cashRegister_sfx;
        public static SoundEffectInstance cashRegister_sfx_inst;
        public static float blowOut_volume = 1f; //0-1
        public static SoundEffect blowOut_sfx;
        public static SoundEffectInstance blowOut_sfx_inst;
        public static float explosion_volume = 1f; //0-1
        public static SoundEffect explosion_sfx;
        public static SoundEffectInstance explosion_sfx_inst;
        public static float helicopter_volume = 0.30f; //0-1
        public static SoundEffect helicopter_sfx;
        public static SoundEffectInstance helicopter_sfx_inst;
        public static float dropSpike_volume = 0.6f; //0-1
        public static SoundEffect dropSpike_sfx;
        public static SoundEffectInstance dropSpike_sfx_inst;
        public static float siren_volume = 1f; //0-1
        public static SoundEffect siren_sfx;
        public static SoundEffectInstance siren_sfx_inst;
        public static float busted_volume = 0.6f; //0-1
        public static SoundEffect busted_sfx;
        public static SoundEffectInstance busted_sfx_inst;
        public static float ohYeah_volume = 0.35f; //0-1
        public static SoundEffect ohYeah_sfx;
        public static SoundEffectInstance ohYeah_sfx_inst;
        public static float bonus_volume = 1f; //0-1
        public static SoundEffect bonus_sfx;
        public static SoundEffectInstance bonus_sfx_inst;
        public static SoundEffect ready_sfx;
        public static SoundEffectInstance ready_sfx_inst;
        public static SoundEffect go_sfx;
        public static SoundEffectInstance go_sfx_inst;

        #region GameObjects
        //////////////////////////////////////////////////////////////////////////
        // GAMEOBJECTS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Texture2D[] copImages;

        public static List<GameObject> cops;
        public static Texture2D sundayDriverImage;
        public static List<GameObject> sundayDrivers;

        #region Quick References
        //////////////////////////////////////////////////////////////////////////
        // QUICK REFERENCES
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static GameObject helicopter;

        public static GameObject player1;
        public static GameObject policeStation;
        public static Texture2D[] lights;
        public static GameObject roadSpikes;
        public static GameObject roadSpikesDim;
        public static GameObject roadSpikesBright;
        public static GameObject glowRing;
        public static GameObject glowRing1;
        public static GameObject glowRing2;
        public static GameObject glowRing3;
        public static Texture2D headLights;

        #region Bonus
        //////////////////////////////////////////////////////////////////////////
        // BONUS-ELEMENTS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static GameObject bonusObj;
        public static Texture2D[] bonusItem;
        public static float bonusTimer;
        public static float bonusGrow;
        public static float bonusWaver;
        public static bool bonusWaverDir;
        public static bool bonusItemOnLevelOnce;

        #region MapPiece Textures
        //////////////////////////////////////////////////////////////////////////
        // MAPPIECE TEXTURES
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Texture2D blank;
        public static Texture2D center;
        public static Texture2D centerAloneBig;
        public static Texture2D centerAloneSmall;
        public static Texture2D innerCorner;
        public static Texture2D outerCorner;
        public static Texture2D outerHorizontal;
        public static Texture2D outerVertical;
        public static Texture2D singleWall;
        public static Texture2D singleCross;
        public static Texture2D singleCorner;
        public static Texture2D singleJunction;
        public static Texture2D singleEndCap;
        public static Texture2D singleT;

        #region Map Display
        //////////////////////////////////////////////////////////////////////////
        // MAP DISPLAY
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Texture2D level;
        public static Texture2D darkness;
        public static Texture2D streetLight;
        public static Texture2D lightGlow;

        #region Animations
        //////////////////////////////////////////////////////////////////////////
        // ANIMATIONS
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static Texture2D coin;
        public static Animation moneySign;

        public static Texture2D tnt;
        public static Animation tntSparks;
        public static Animation explosionAni;
        public static List<Explosion> explosion;

        #region InstructionScreen
        //////////////////////////////////////////////////////////////////////////
        // INSTRUCTIONSCREEN
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static bool instructionScreenActive;

        #region DialogueBoxScreen
        //////////////////////////////////////////////////////////////////////////
        // DIALOGUEBOXSCREEN
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static bool DialogueBoxScreenActive;

        #region New High Score
        //////////////////////////////////////////////////////////////////////////
        // NEW HIGH SCORE
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static bool addNewHighScore;

        #region Editor
        //////////////////////////////////////////////////////////////////////////
        // EDITOR
        //////////////////////////////////////////////////////////////////////////
        #endregion
        public static EditorScreen editorScreen;
        public static bool editor1stLoad;
        public static Vector2 mousePos;
        public static MapPiece selectedDrawItem;
        public static SpriteFont editorFont;
        public static Texture2D selectorBox;

        /// <summary>
        /// Layout-to-window factors set in Game1's constructor, (1280/1408, 720/720) for a 1280x720
        /// back buffer; mouse positions are divided by them.
        /// </summary>
        public static Vector2 scale = Vector2.One;
        /// <summary>
        /// Maps an x measured in a 1280-wide layout onto the preferred back-buffer width. At 1280
        /// wide it returns the input unchanged, and at 1920 wide an x of 640 becomes 960.
        /// </summary>
        public static float NewX(float oldX)
        {
            float newX = 0;
            float percentX = oldX / 1280;
            newX = (graphics.PreferredBackBufferWidth * percentX);
            return newX;
        }
        /// <summary>
        /// Same mapping for y against a 720-high layout: at 1080 high, a y of 360 becomes 540.
        /// </summary>
        public static float NewY(float oldY)
        {
            float newY = 0;
            float percentY = oldY / 720;
            newY = (graphics.PreferredBackBufferHeight * percentY);
            return newY;
        }
        /// <summary>
        /// Applies the NewX and NewY mappings to both parts at once; for example, (640, 360) stays
        /// (640, 360) at 1280x720.
        /// </summary>
        public static Vector2 NewVector(Vector2 oldVector)
        {
            float newX = 0;
            float newY = 0;
            float percentX = oldVector.X / 1280;
            float percentY = oldVector.Y / 720;
            newX = (graphics.PreferredBackBufferWidth * percentX);
            newY = (graphics.PreferredBackBufferHeight * percentY);
            Vector2 newVector = new Vector2(newX, newY);
            return newVector;
        }
        /// <summary>
        /// Turns a uniform scale into per-axis factors by treating it as a point: a scale of 1 at
        /// 1920x1080 gives (1.5, 1.5), while 1280x720 leaves it unchanged.
        /// </summary>
        public static Vector2 NewScale(float scale)
        {
            Vector2 oldScale = new Vector2(scale, scale);
            return NewVector(oldScale);
        }
        /// <summary>
        /// Middle of a texture, for use as a draw origin: a 64x32 image gives (32, 16).
        /// </summary>
        public static Vector2 centerImage(Texture2D image)
        {
            return new Vector2(image.Width / 2f, image.Height / 2f);
        }
        /// <summary>
        /// Direction from start to end in radians, in the same convention as Atan2(y, x) on screen:
        /// an end to the right gives 0 and an end below start gives Pi/2. The differences run from
        /// end to start, and Atan2 takes them as (x, y); negating the result and adding Pi/2
        /// rotates it into that convention. Trace: start (0,0) and end (0,10) give dx 0 and dy -10;
        /// Atan2 gives Pi, adding Pi/2 gives 3Pi/2, and negating and wrapping gives Pi/2.
        /// </summary>
        public static float AngleTo(Vector2 start, Vector2 end)
        {
            var dx = start.X - end.X;
            var dy = start.Y - end.Y;
            return MathHelper.WrapAngle(
                -((float)Math.Atan2(dx, dy) + MathHelper.PiOver2));
        }
        /// <summary>
        /// Tests whether angle lies strictly inside an arc of width arcWidth centred on arcCenter,
        /// all in radians. Both angles are first wrapped into the -Pi to Pi range, and an arc that
        /// crosses that seam is tested as two pieces. Example: a centre of 3.0 and a width of 1.0
        /// reach 3.5, past Pi, so the arc is checked as 2.5 to Pi and as -Pi to 3.5 - 2Pi, about
        /// -2.78; an angle of -3.0 falls in the second piece and returns true.
        /// </summary>
        public static bool ArcContainsAngle(float arcCenter, float arcWidth,
                                                float angle)
        {
            bool containsAngle = false;
            // Half the width lies on each side of the centre.
            var half = arcWidth / 2;
            arcCenter = MathHelper.WrapAngle(arcCenter);
            angle = MathHelper.WrapAngle(angle);

            // Split arcs that pass the -Pi/Pi boundary and check each half.
            if (arcCenter + half > MathHelper.Pi)
            {
                if (Within(angle, arcCenter - half, MathHelper.Pi))
                    return true;
                if (Within(angle, -MathHelper.Pi,
                           MathHelper.WrapAngle(arcCenter + half)))
                    return true;
            }
            // Mirror case for an arc that extends below -Pi: the part past the seam wraps around
            // to just under Pi.
            if (arcCenter - half < -MathHelper.Pi)
            {
                if (Within(angle, -MathHelper.Pi, arcCenter + half))
                    return true;
                if (Within(angle, MathHelper.WrapAngle(arcCenter - half),
                           MathHelper.Pi))
                    return true;
            }

            // "Normal" arc.
            if (Within(angle, arcCenter - half, arcCenter + half))
                return true;
            // Reached only when no range matched, so the result is false.
            return containsAngle;
        }
        /// <para>Checks if a number is between two others.</para>
        /// <param name="num">The number to check</param>
        /// <param name="start">The bottom end of the range</param>
        /// <param name="stop">The top end of the range</param>
        /// <returns>True if within, False otherwise</returns>
        public static bool Within(float num, float start, float stop)
        {
            // Both ends are excluded: Within(1, 1, 2) is false, so an angle lying exactly on an
            // arc's edge is not contained.
            return start < num && num < stop;
        }
        /// <summary>
        /// Called from Game1.Update once loading is done. It picks a new gameplay track when the
        /// current one reaches its stored duration, switches between start and gameplay music when
        /// the shown screen changes, and re-applies the volume.
        /// </summary>
        public static void MusicHandling()
        {
            //----------------------------------------------------------------------//
            //-  MUSIC HANDLING                                                    -//
            //----------------------------------------------------------------------//
            TimeSpan playerPosition = MediaPlayer.PlayPosition;

            // In order to loop a music track, we need to determine when the 
            //  music track ends.  First we need to set a value for the length 
            //  of the music track.  In order to do this, we should play the 
            //  songs of interest and get back their overall values.         
            if (playerPosition >= duration)
            {
                // Only during gameplay does reaching the end of a track pick another one.
                if (gameState[1] == GameState.GamePlayScreen)
                {
                    // The new pick must differ from the old one: a repeated index moves on by one
                    // and wraps, so a repeat of 2 becomes 3 and then 0.
                    int temp = whichSong;
                    // A new Random is created on every call.
                    Random rgen = new Random();
                    whichSong = rgen.Next(3);
                    if (whichSong == temp)
                    {
                        whichSong++;
                        if (whichSong >= songList.Length)
                            whichSong -= songList.Length;
                    }
                    MediaPlayer.Play(songList[whichSong]);
                    // duration is refreshed so the next end is measured against the new track.
                    duration = songList[whichSong].Duration;
                }
            }

            //At this point, the music track should start playing: 
            if (gameState[1] != gameStatePrev)
            {
                // Runs once per screen change, because Game1.Update updates gameStatePrev after
                // this call.
                switch (gameState[1])
                {
                    case GameState.GamePlayScreen:
                        // Entering gameplay starts a random track unless gameplay music is already
                        // marked as playing.
                        if (songPlaying != SongPlaying.GamePlayScreen)
                        {
                            Random rgen = new Random();
                            whichSong = rgen.Next(3);
                            MediaPlayer.Play(songList[whichSong]);
                            duration = songList[whichSong].Duration;
                            songPlaying = SongPlaying.GamePlayScreen;
                        }
                        break;
                    default:
                        // Any other screen switches back to the start-screen song unless that song
                        // is already marked as playing.
                        if (songPlaying != SongPlaying.StartScreen)
                        {
                            MediaPlayer.Play(music_StartScreen);
                            songPlaying = SongPlaying.StartScreen;
                        }
                        break;
                }
            }
            
            // Set on every call, so the music always follows the master slider; with the default
            // 0.45 and the slider at 0.5, the volume is 0.225.
            MediaPlayer.Volume = music_volume * masterVolume.UI_Value;
        }
    }

}
