/*
 * Runs the game loop and keeps most working state in the static Global and XNA_Global classes. The
 * constructor sets a 1280x720 back buffer, four controllers and an EasyStorage save device.
 * Initialize builds every screen, then base.Initialize runs LoadContent, which starts the
 * start-screen song and loads the splash and pointer textures. Until Global.loadComplete is set,
 * Update advances only the loading screen; after that it polls input, runs the splash timer and
 * fade, updates all screens and the music, then stores the previous input. Draw gets its textures
 * from ScreenHandling: gameState[0] marks a transition, [1] the shown screen, [2] the target.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using EasyStorage;

#region Notes
//------------------------------------------------------------------------------//
//-  PROJECT:   COPS-N-ROBBERS    				                                -//
//-  FILE:      GAME1.CS                                                        -//
//-  PURPOSE:   MAIN CLASS FOR COPS-N-ROBBERS                                   -//
//------------------------------------------------------------------------------//
#endregion

namespace Cops_N_Robbers
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Notes
        //----------------------------------------------------------------------//
        // 
        // This is the main type for your game
        // 
        //----------------------------------------------------------------------//
        #endregion

        private readonly IAsyncSaveDevice saveDevice;
        /// <summary>
        /// Also stored in Global.graphics, so Global.NewX and the related helpers read the
        /// preferred back-buffer size from it.
        /// </summary>
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Created in LoadContent, once the graphics device exists, and shared through
        /// Global.spriteBatch.
        /// </summary>
        SpriteBatch spriteBatch;
        /// <summary>
        /// Texture returned by the loading screen's Draw while loading; Draw paints it above
        /// everything else until Global.loadComplete turns true.
        /// </summary>
        Texture2DwithFormat showLoadScreen;
        /// <summary>
        /// One Controller per PlayerIndex, at indexes 0 to 3; the same array is handed to
        /// XNA_Global.controllers, so other code reads the same pad states.
        /// </summary>
        Controller[] controllers;
        /// <summary>
        /// Tint for the primary screen; Draw rebuilds it every frame from the primary texture's
        /// color, with the alpha byte replaced by alpha.
        /// </summary>
        Color alphaColor;
        /// <summary>
        /// Opacity of the primary screen on a 0 to 255 scale; it stays at 255 except while a
        /// transition counts it down.
        /// </summary>
        float alpha;

        /// <summary>
        /// Seconds spent on the splash screen; once it reaches 3 it triggers the switch to the
        /// start screen and stops growing.
        /// </summary>
        float studioSplashScreenTimer;

        //----------------------------------------------------------------------//
        //////////////////////////////////////////////////////////////////////////
        //- CONSTRUCTOR                                                         
        //////////////////////////////////////////////////////////////////////////
        //----------------------------------------------------------------------//
        public Game1()
        {
            //////////////////////////////////////////////////////////////////////
            // START setup
            //////////////////////////////////////////////////////////////////////
            Global.mainGame = this;
            // The manager registers itself with this game, so creating it here lets the
            // back-buffer preferences set below take effect when the device is created.
            graphics = new GraphicsDeviceManager(this);
            Global.graphics = graphics;
            // Paths passed to Content.Load, such as "pointer", are resolved under this folder;
            // Global.content lets other classes load through the same manager.
            Content.RootDirectory = "Content";
            Global.content = Content;
            IsMouseVisible = false;

            // Controllers
            controllers = new Controller[4];
            for (int i = 0; i < 4; i++)
            {
                // The cast maps 0 to 3 onto PlayerIndex.One through PlayerIndex.Four.
                controllers[i] = new Controller(( PlayerIndex)i);
            }

            // The game renders into a 1280x720 back buffer.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            // Scale from a 1408x720 layout to the back buffer: X is 1280/1408, about 0.909, and Y
            // is exactly 1. Update divides the mouse position by it, so a cursor at window x 640
            // reads as about 704.
            Global.scale.X = graphics.PreferredBackBufferWidth / 1408f;
            Global.scale.Y = graphics.PreferredBackBufferHeight / 720f;

            // Update exits only when this is true while the start screen shows with no transition
            // running.
            Global.exitGame = false;
            //////////////////////////////////////////////////////////////////////
            // END setup
            //////////////////////////////////////////////////////////////////////

            //----------------------------------------------------------------------//
            // SAVE/LOAD DEVICE SETUP
            //     *Most of the following code was brought to you by the creator
            //      of the EasyStorage C# framework. Thanks for making life easier.
            //----------------------------------------------------------------------//
            #region SAVE/LOAD DEVICE CODE
            SharedSaveDevice tempSaveDevice = new SharedSaveDevice();
            // Registered as a component, so it is updated through base.Update, which Update
            // reaches only after loading is complete.
            Components.Add(tempSaveDevice);
            // Attach a GamerServicesComponent to this game
            Components.Add(new GamerServicesComponent(this));

            // Store the saveDevice
            this.saveDevice = tempSaveDevice;
            // If the player cancels the storage selector, Global.saveDevice is cleared and Force
            // makes the selector appear again, for the pad that XNA_Global.activeControllerNum
            // names when the event fires.
            tempSaveDevice.DeviceSelectorCanceled +=
                delegate(object sender, SaveDeviceEventArgs e)
                {
                    Global.saveDevice = null;
                    // force the player to choose a device
                    e.Response = SaveDeviceEventResponse.Force;
                    e.PlayerToPrompt =
                        (PlayerIndex)XNA_Global.activeControllerNum;
                };
            // A removed storage device is handled like a cancel: the reference is dropped and a
            // new choice is forced.
            tempSaveDevice.DeviceDisconnected +=
                delegate(object sender, SaveDeviceEventArgs e)
                {
                    // don't try and access the device anymore 
                    // as it's not there
                    Global.saveDevice = null;
                    // force the player to choose a device
                    e.Response = SaveDeviceEventResponse.Force;
                    e.PlayerToPrompt =
                        (PlayerIndex)XNA_Global.activeControllerNum;
                };

            // Ask for a device
            tempSaveDevice.PromptForDevice();
            // On a choice, the sender is cast to the chosen SaveDevice and published in
            // Global.saveDevice, and saveDevice_is_set records that a device has been picked.
            tempSaveDevice.DeviceSelected +=
                delegate(object sender, EventArgs e)
                {
                    Global.saveDevice = (SaveDevice)sender;
                    Global.saveDevice_is_set = true;
                };
            #endregion
        }

        //----------------------------------------------------------------------//
        //////////////////////////////////////////////////////////////////////////
        //- INITIALIZE                                                         
        //////////////////////////////////////////////////////////////////////////
        //----------------------------------------------------------------------//
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            //----------------------------------------------------------------------//
            // START Initialize
            //----------------------------------------------------------------------//
            Global.centerScreen = new Vector2((graphics.GraphicsDevice.Viewport.Width / 2f),
                                                    (graphics.GraphicsDevice.Viewport.Height / 2f));


            // Initializing Controllers
            for (int num = 0; num < 4; num++)
            {
                // Pads are sampled once here; Update polls only pads marked true in this array,
                // and controllerWasActive starts as a copy of the same values.
                Global.activeControllers[num] = XNA_Global.isControllerActive(num);
                Global.controllerWasActive[num] = Global.activeControllers[num];
            }
            Global.gamePadMouseOffset = new Vector2(0, 0);


            // All three slots start at None, which is the splash state: ScreenHandling falls back
            // to defaultScreen, and Update's splash input and timer checks apply.
            for(int x = 0; x < Global.gameState.Length; x++)
                Global.gameState[x] = GameState.None;

            
            //////////////////////////////////////////////////////////////////////
            // START GAME OBJECTS / OTHER
            //////////////////////////////////////////////////////////////////////
            Global.copImages = new Texture2D[5];
            // Arrays for the cop and bonus textures are created with 5 and 7 empty slots.
            Global.bonusItem = new Texture2D[7];
            //////////////////////////////////////////////////////////////////////
            // END GAME OBJECTS / OTHER
            //////////////////////////////////////////////////////////////////////

            // Screens
            showLoadScreen = new Texture2DwithFormat(graphics, true);

            // The loading screen is built first. It is the only screen whose LoadContent runs in
            // LoadContent, and the only one Update runs before Global.loadComplete is set.
            Global.loadingScreen = new LoadingScreen();
            Global.loadingScreen.Initialize();

            // Every other screen is constructed and initialized here, before base.Initialize, so
            // all of them exist when Update and ScreenHandling start calling them.
            Global.startScreen = new StartScreen();
            Global.startScreen.Initialize();

            Global.gamePlayScreen = new GamePlayScreen();
            Global.gamePlayScreen.Initialize();
            // The first-load flags for gameplay and the editor start false, and no new high score
            // is pending.
            Global.gamePlay1stLoad = false;

            Global.highScoreScreen = new HighScoreScreen();
            Global.highScoreScreen.Initialize();
            Global.addNewHighScore = false;

            Global.creditScreen = new CreditScreen();
            Global.creditScreen.Initialize();
            
            Global.editorScreen = new EditorScreen();
            Global.editorScreen.Initialize();
            Global.editor1stLoad = false;

            // Misc. Initialize
            alphaColor = new Color(1f, 1f, 1f, 1f);
            // The fade starts fully opaque and the splash timer starts at zero.
            alpha = 255f;
            studioSplashScreenTimer = 0f;

            // Controllers
            XNA_Global.kbsPrev = Keyboard.GetState();
            // activeController returns a pad index, or -1 when none is found, so the index is
            // checked before a pad state is read.
            XNA_Global.activeControllerNum = XNA_Global.activeController();
            if(XNA_Global.activeControllerNum > -1)
                XNA_Global.gpsPrev = GamePad.GetState((PlayerIndex)XNA_Global.activeControllerNum);

            // Shares the controller array before the first Update, so the splash input check can
            // read it.
            XNA_Global.controllers = controllers;
            
            // base.Initialize initializes the components added in the constructor and then calls
            // LoadContent, so the screens above exist before any content loads.
            base.Initialize();
            //----------------------------------------------------------------------//
            // END Initialize
            //----------------------------------------------------------------------//
        }

        //----------------------------------------------------------------------//
        //////////////////////////////////////////////////////////////////////////
        //- LOAD CONTENT                                                        
        //////////////////////////////////////////////////////////////////////////
        //----------------------------------------------------------------------//
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            //----------------------------------------------------------------------//
            // START LoadContent
            //----------------------------------------------------------------------//
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Shared so that screens can draw with the same batch.
            Global.spriteBatch = spriteBatch;

            // Sounds (Music/Songs via MediaPlayer)
            Global.music_StartScreen = Content.Load<Song>("Music//CopsNRobbers_Chase");
            // Marking the start-screen song as playing stops MusicHandling from restarting it when
            // the start screen is first shown.
            Global.songPlaying = SongPlaying.StartScreen;

            // The end of the song is taken from its duration.
            Global.duration = Global.music_StartScreen.Duration;

            // IsRepeating loops the song. The 0.50 factor gives 0.45 * 0.5 = 0.225 at the default
            // music_volume, until MusicHandling sets music_volume times the master slider on each
            // update after loading.
            MediaPlayer.Play(Global.music_StartScreen);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = Global.music_volume * 0.50f;


            // Global Textures
            Global.mousePointer = new Texture2DwithFormat(graphics, true);
            // The pointer texture is drawn at the raw mouse position in the editor; origin (1, -1)
            // is the point of the image placed on that position.
            Global.mousePointer.image = Content.Load<Texture2D>("pointer");
            Global.mousePointer.origin = new Vector2(1, -1);


            // Screens
            Global.blankScreen = new Texture2DwithFormat(graphics, true);
            // A texture the size of the viewport, 1280x720 here, placed at the centre of the
            // screen with its origin at its middle.
            Global.blankScreen.image = new Texture2D(  graphics.GraphicsDevice,
                                                            graphics.GraphicsDevice.Viewport.Width,
                                                            graphics.GraphicsDevice.Viewport.Height);
            Global.blankScreen.setPositionToCenterScreen();
            Global.blankScreen.setOriginToCenterImage();

            // Default Screen
            Global.defaultScreen = new Texture2DwithFormat(graphics, true);
            // The splash image doubles as the fallback screen, drawn centred and scaled to 80% of
            // its width and 60% of its height.
            Global.defaultScreen.image = Content.Load<Texture2D>("splashScreen");
            Global.defaultScreen.setPositionToCenterScreen();
            Global.defaultScreen.setOriginToCenterImage();
            Global.defaultScreen.scaleV = new Vector2(0.80f, 0.60f);
            // Primary and back both start as the splash texture, because Draw reads
            // primaryScreen.color before ScreenHandling runs and the first frame needs a texture
            // there.
            Global.primaryScreen = Global.defaultScreen;
            Global.backScreen = Global.defaultScreen;

            // Only the loading screen's content is loaded here; the other screens are not asked to
            // load in this method.
            Global.loadingScreen.LoadContent();
            //----------------------------------------------------------------------//
            // END LoadContent
            //----------------------------------------------------------------------//
        }

        //----------------------------------------------------------------------//
        //////////////////////////////////////////////////////////////////////////
        //- UNLOAD CONTENT                                                      
        //////////////////////////////////////////////////////////////////////////
        //----------------------------------------------------------------------//
        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Each listed screen releases its own content.
            Global.loadingScreen.UnloadContent();
            Global.startScreen.UnloadContent();
            Global.gamePlayScreen.UnloadContent();
            Global.highScoreScreen.UnloadContent();
            Global.editorScreen.UnloadContent();
        }

        //----------------------------------------------------------------------//
        //////////////////////////////////////////////////////////////////////////
        //- UPDATE                                                              
        //////////////////////////////////////////////////////////////////////////
        //----------------------------------------------------------------------//
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //----------------------------------------------------------------------//
            // START Update
            //----------------------------------------------------------------------//
            //////////////////////////////////////////////////////////////////////
            // Load screen must be updated before everything.  
            // Once it is complete, loadComplete is set to true
            //////////////////////////////////////////////////////////////////////
            if (!Global.loadComplete)
            {
                // While loading, only the loading screen advances. Input, transitions, music and
                // base.Update, and with it the save device and gamer services components, all wait
                // until Global.loadComplete is set.
                Global.loadingScreen.Update(gameTime);
                return; // Do not begin updating game until done loading
            }

            //----------------------------------------------------------------------//
            //////////////////////////////////////////////////////////////////////////
            // Starting Update 
            //////////////////////////////////////////////////////////////////////////
            //----------------------------------------------------------------------//
            // Initialize Controllers
            Global.windowActive = this.IsActive;
            XNA_Global.controllers = controllers;
            XNA_Global.kbs = Keyboard.GetState();
            XNA_Global.ms = Mouse.GetState();
            // Re-evaluated every frame; a result of -1 skips all gamepad polling below.
            XNA_Global.activeControllerNum = XNA_Global.activeController();
            if (XNA_Global.activeControllerNum > -1)
            {
                // Only pads flagged in Global.activeControllers, which Initialize set once, get a
                // fresh GamePad state.
                for (int num = 0; num < 4; num++)
                {
                    if (Global.activeControllers[num])
                    {
                        controllers[num].gamePadState = GamePad.GetState(
                                            (PlayerIndex)num);
                    }
                }
            }

            // Window coordinates are divided by Global.scale to reach the 1408x720 layout: window
            // x 1280 becomes 1408, while y is unchanged.
            Global.mousePos.X = (XNA_Global.ms.X / Global.scale.X);
            Global.mousePos.Y = (XNA_Global.ms.Y / Global.scale.Y);

            // MOUSE CURSOR HANDLING
            //     - THE LEFT ANALOG STICK MOVES THE MOUSE (EDITOR SCREEN ONLY)
            // 
            if (XNA_Global.activeControllerNum > -1 && Global.gameState[1] == GameState.EditorScreen)
            {                    
                // In the editor, the master pad's left stick nudges the real cursor, starting from
                // its current window position.
                Point mousePoint = new Point(XNA_Global.ms.X, XNA_Global.ms.Y);
                // The stick reads -1 to 1, so full deflection moves the cursor 10 pixels per
                // frame.
                mousePoint.X += (int)(XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X * 10f);
                // Y is subtracted because the stick's up direction is positive while screen y
                // grows downward.
                mousePoint.Y -= (int)(XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y * 10f);
                // Moving the system cursor means the next frame's Mouse.GetState reads the new
                // spot.
                Mouse.SetPosition(mousePoint.X, mousePoint.Y);
            }

            // The drawn pointer uses unscaled window coordinates, unlike Global.mousePos.
            Global.mousePointer.position = new Vector2(XNA_Global.ms.X,
                                                            XNA_Global.ms.Y);
            

            // EXIT GAME
            if (Global.gameState[0] == GameState.None &&
                Global.gameState[1] == GameState.StartScreen &&
                Global.exitGame)
            {
                // Exit ends the game loop, which lets Run return in the entry point.
                Exit();
            }

            //////////////////////////////////////////////////////////////////////
            // TRANSITION SCREEN HANDLING
            //////////////////////////////////////////////////////////////////////
            if (Global.gameState[0] == GameState.Transition)
            {
                // Fade-out: alpha drops by 10 per update, so from 255 it takes 26 updates,
                // reaching -5, to finish.
                alpha -= 10;
                if (alpha < 0)
                {
                    // When the fade completes, alpha is restored, the target in slot 2 becomes the
                    // shown screen in slot 1, and the other two slots return to None.
                    alpha = 255;
                    Global.gameState[0] = GameState.None;
                    Global.gameState[1] = Global.gameState[2];
                    Global.gameState[2] = GameState.None;
                }
            }

            //------------------------------------------
            #region Splash Screen Input
            if (Global.gameState[0] == GameState.None &&
                Global.gameState[1] == GameState.None)
            {
                // On the splash screen, Space, or A or Back on the master controller, skips ahead.
                if (XNA_Global.keyHitOnce(Keys.Space) ||
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A) ||
                    XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Back))
                {
                    // A fresh sound instance is made for each press; its volume is 0.40 times the
                    // master slider, clamped to the range 0 to 1.
                    Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                    Global.menuSelect_sfx_inst.Play();
                    Global.menuSelect_sfx_inst.Volume =
                          MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0f, 1f);
                    // Starts the transition to the start screen; once slot 0 is no longer None,
                    // neither this check nor the timer check fires again.
                    Global.gameState[0] = GameState.Transition;
                    Global.gameState[2] = GameState.StartScreen;
                }
            }

            ////////////////////////////////////////////////////////////////////////
            //// Splash screen time based transition into the start screen
            ////////////////////////////////////////////////////////////////////////
            if (Global.gameState[0] == GameState.None 
                && Global.gameState[1] == GameState.None 
                && studioSplashScreenTimer >= 3.0f)
            {
               // After 3 seconds on the splash screen, the same transition starts without any
               // input.
               Global.gameState[0] = GameState.Transition;
               Global.gameState[2] = GameState.StartScreen;
            }

            // Counting stops once 3 is reached, so the last step may overshoot by one frame's
            // time.
            if (studioSplashScreenTimer < 3.0f)
                studioSplashScreenTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            #endregion
            //------------------------------------------

            // Update the proper screen objects
            Global.startScreen.Update(gameTime);
            // Every screen's Update is called each frame, whichever screen is showing.
            Global.gamePlayScreen.Update(gameTime);
            Global.highScoreScreen.Update(gameTime);
            Global.creditScreen.Update(gameTime);
            Global.editorScreen.Update(gameTime);

            //////////////////////////////////////////////////////////////////////
            // Handle sound/music stuff... but not the sound effects
            //////////////////////////////////////////////////////////////////////
            Global.MusicHandling();

            // Set the previous
            Global.gameStatePrev = Global.gameState[1];
            // The current keyboard, mouse and pad states become the previous ones for the next
            // frame, after all screens have read both.
            XNA_Global.kbsPrev = XNA_Global.kbs;
            XNA_Global.msPrev = XNA_Global.ms;
            // Only the master controller's pad state is kept as the previous pad state.
            if (XNA_Global.activeControllerNum > -1)
                XNA_Global.gpsPrev = XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState;
            //----------------------------------------------------------------------//
            // END Update
            //----------------------------------------------------------------------//
            base.Update(gameTime);
        }

        /// <summary>
        /// Maps gameState[1] and gameState[2] to textures for Draw. Each screen's Draw returns the
        /// texture to show, and any other state, such as None on the splash screen, falls back to
        /// defaultScreen.
        /// </summary>
        public void ScreenHandling(GameTime gameTime)
        {
            #region PRIMARY UPDATE
            //----------------------------------------------------------------------//
            //////////////////////////////////////////////////////////////////////////
            // PRIMARY (Main Screen) UPDATE
            //////////////////////////////////////////////////////////////////////////
            //----------------------------------------------------------------------//
            switch (Global.gameState[1])
            {
                case GameState.StartScreen:
                    Global.primaryScreen = Global.startScreen.Draw(gameTime);
                    break;
                case GameState.GamePlayScreen:
                    Global.primaryScreen = Global.gamePlayScreen.Draw(gameTime);
                    break;
                case GameState.HighScoreScreen:
                    Global.primaryScreen = Global.highScoreScreen.Draw(gameTime);
                    break;
                case GameState.CreditsScreen:
                    Global.primaryScreen = Global.creditScreen.Draw(gameTime);
                    break;
                case GameState.EditorScreen:
                    Global.primaryScreen = Global.editorScreen.Draw(gameTime);
                    break;
                default:
                    Global.primaryScreen = Global.defaultScreen;
                    break;
            }

            #endregion
            //----------------------------------------------------------------------//
            //////////////////////////////////////////////////////////////////////////
            // SECONDARY (OR "TRANSITION/BACK") UPDATE
            //////////////////////////////////////////////////////////////////////////
            //----------------------------------------------------------------------//
            #region BACK UPDATE
            //----------------------------------------------------------------------//
            // SECONDARY UPDATE
            //////////////////////////////////////////////////////////////////////////
            switch (Global.gameState[2])
            {
                // During a transition, slot 2 names the target, so its Draw runs as well and the
                // texture shown beneath the fade stays current; outside a transition the slot is
                // None and backScreen is the splash texture.
                case GameState.StartScreen:
                    Global.backScreen = Global.startScreen.Draw(gameTime);
                    break;
                case GameState.GamePlayScreen:
                    Global.backScreen = Global.gamePlayScreen.Draw(gameTime);
                    break;
                case GameState.HighScoreScreen:
                    Global.backScreen = Global.highScoreScreen.Draw(gameTime);
                    break;
                case GameState.CreditsScreen:
                    Global.backScreen = Global.creditScreen.Draw(gameTime);
                    break;
                case GameState.EditorScreen:
                    Global.backScreen = Global.editorScreen.Draw(gameTime);
                    break;
                default:
                    Global.backScreen = Global.defaultScreen;
                    break;
            }
            #endregion
        }

        //----------------------------------------------------------------------//
        //////////////////////////////////////////////////////////////////////////
        //- DRAW                                                                
        //////////////////////////////////////////////////////////////////////////
        //----------------------------------------------------------------------//
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            //----------------------------------------------------------------------//
            // START Draw
            //----------------------------------------------------------------------//
            if (!Global.loadComplete)
                showLoadScreen = Global.loadingScreen.Draw(gameTime);
            // The tint comes from whatever primaryScreen held before ScreenHandling runs below,
            // which is last frame's choice, with its alpha swapped for the fade value; for
            // example, alpha 130 gives about half opacity.
            alphaColor = Global.primaryScreen.color;
            alphaColor.A = (byte)alpha;

            ScreenHandling(gameTime);

            //////////////////////////////////////////////////////////////////////////
            // DRAWING NEEDS
            //////////////////////////////////////////////////////////////////////////
            graphics.GraphicsDevice.Clear(Color.Black);
            // Immediate mode draws sprites in call order, and NonPremultiplied blending lets the
            // straight alpha in alphaColor fade the primary screen.
            spriteBatch.Begin(     SpriteSortMode.Immediate,
                                            BlendState.NonPremultiplied);

            // The target screen is drawn first, and only during a transition, so the fading
            // primary screen on top gradually reveals it.
            if (Global.gameState[0] == GameState.Transition)
                spriteBatch.Draw(Global.backScreen.image, Global.backScreen.position,
                                Global.backScreen.sourceRectangle, Global.backScreen.color,
                                Global.backScreen.rotation, Global.backScreen.origin,
                                Global.backScreen.scaleV, Global.backScreen.spriteEffects,
                                Global.backScreen.layerdepth);


            // The primary screen is always drawn, and it is fully opaque except during a fade.
            spriteBatch.Draw(Global.primaryScreen.image, Global.primaryScreen.position,
                                Global.primaryScreen.sourceRectangle, alphaColor,
                                Global.primaryScreen.rotation, Global.primaryScreen.origin,
                                Global.primaryScreen.scaleV, Global.primaryScreen.spriteEffects,
                                Global.primaryScreen.layerdepth);

            // While loading, the loading-screen texture covers the others.
            if (!Global.loadComplete)
                spriteBatch.Draw(showLoadScreen.image, showLoadScreen.position,
                                    showLoadScreen.sourceRectangle, showLoadScreen.color,
                                    showLoadScreen.rotation, showLoadScreen.origin,
                                    showLoadScreen.scaleV, showLoadScreen.spriteEffects,
                                    showLoadScreen.layerdepth);


            
            // Mouse Cursor for the editor
            if (Global.gameState[1] == GameState.EditorScreen)
            {
                // The pointer is drawn last, and only on the editor screen.
                spriteBatch.Draw(   Global.mousePointer.image,
                                    Global.mousePointer.position,
                                    Global.mousePointer.sourceRectangle,
                                    Global.mousePointer.color,
                                    Global.mousePointer.rotation,
                                    Global.mousePointer.origin,
                                    Global.mousePointer.scaleV,
                                    Global.mousePointer.spriteEffects,
                                    Global.mousePointer.layerdepth);
            }

            spriteBatch.End();
            
            // base.Draw draws any drawable components after the sprite batch has ended.
            base.Draw(gameTime);
            //----------------------------------------------------------------------//
            // END Draw
            //----------------------------------------------------------------------//
        }
    }
}
