/*
 * Loads the game's assets one step per update call and draws a percentage readout while it does
 * so. The constructor makes an off-screen render target the size of the back buffer. Initialize
 * resets the shared step counter, and LoadContent loads the fonts and textures the readout needs.
 * Each Update call then runs only the step named by Global.loadStep and advances the counter until
 * the last step sets Global.loadComplete. Draw renders the progress box and text into the render
 * target and returns it wrapped for the caller to place on screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;
using EasyStorage;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Drives a step-by-step asset load through the shared Global.loadStep and Global.loadComplete
    /// values, so other code can poll progress between frames.
    /// </summary>
    public class LoadingScreen
    {

        /// <summary>
        /// Taken from Global in the constructor, so Global.graphics must be set before a
        /// LoadingScreen is created.
        /// </summary>
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Taken from Global.spriteBatch in LoadContent, so Draw must not run before LoadContent.
        /// </summary>
        SpriteBatch spriteBatch;

        /// <summary>
        /// The shared content manager from Global; every asset in Update and LoadContent goes
        /// through it, and the loaded objects are stored back into Global fields.
        /// </summary>
        ContentManager Content;

        /// <summary>
        /// Off-screen target that Draw renders into. It is sized once, in the constructor, from the
        /// back buffer size at that moment.
        /// </summary>
        RenderTarget2D outputScreen;
        /// <summary>
        /// The single wrapper that Draw returns on every call. It is created in Initialize, so
        /// Initialize must run before the first Draw.
        /// </summary>
        Texture2DwithFormat results;

        /// <summary>
        /// Divisor for the percentage text. It equals the index of the final step, so reaching that
        /// step shows 100%.
        /// </summary>
        float maxLoadCount;

        /// <summary>
        /// Centre of the text box texture, so the box is scaled about its middle and sits centred
        /// on its draw position.
        /// </summary>
        Vector2 textBoxOrigin;
        Vector2 textBoxScale;
        /// <summary>
        /// Subtracted from the screen centre. With y growing downward, (0, 100) lifts the box and
        /// text 100 pixels above centre.
        /// </summary>
        Vector2 positionOffset;

        public LoadingScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;
            // Uses the back buffer's width, height and format with a 24-bit depth buffer. If the
            // back buffer changes size later, this target keeps its old size.
            outputScreen = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth, graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, false, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24);
        }

        public void Initialize()
        {
            // Creates the wrapper that Draw fills with the render target each frame.
            results = new Texture2DwithFormat(graphics, true);

            // Restarting at step 0 with loadComplete cleared makes the next Update calls run the
            // whole sequence again from the title screen image.
            Global.loadStep = 0;
            Global.loadComplete = false;
        }

        /// <summary>
        /// Loads only what the loading screen itself draws, plus a few shared menu and score
        /// graphics, before any Update step runs.
        /// </summary>
        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;

            // Global.font is measured and drawn in Draw, and Global.textBox supplies the box
            // texture and textBoxOrigin, so both must load here rather than in a later Update
            // step.
            Global.font = Content.Load<SpriteFont>("SpriteFont1");
            Global.fontb = Content.Load<SpriteFont>("SpriteFont2");
            Global.textBox = Content.Load<Texture2D>("Menu//textbox");
            Global.menuBox = Content.Load<Texture2D>("Menu//menu_bg");
            Global.blackSquare = Content.Load<Texture2D>("Menu//menu_bgsolid");
            Global.readyGraphic = Content.Load<Texture2D>("ScoreItems//ReadyGraphics");
            Global.goGraphic = Content.Load<Texture2D>("ScoreItems//GoGraphics");
            Global.levelCompleteGraphic = Content.Load<Texture2D>("ScoreItems//LevelCompleteGraphics");

            textBoxOrigin = new Vector2(Global.textBox.Width / 2f, Global.textBox.Height / 2f);
            // Shrinks the box to 55% of its width and 25% of its height.
            textBoxScale = new Vector2(0.55f, 0.25f);
            positionOffset = new Vector2(0, 100);

        }

        public void UnloadContent()
        {
            
        }

        /// <summary>
        /// Each call performs exactly one case of the switch, so the load is spread over many
        /// frames instead of blocking one. The counter then advances unless loading has finished.
        /// For example, a call with loadStep 12 loads one texture and leaves loadStep at 13 for the
        /// next call.
        /// </summary>
        public void Update(GameTime gametime)
        {
            switch (Global.loadStep)
            {
                // Builds the title image wrapper and centres both its position and its origin on
                // screen.
                case 0:
                    Global.startPic = new Texture2DwithFormat(graphics, true);
                    Global.startPic.image = Content.Load<Texture2D>("titlescreen");
                    Global.startPic.setPositionToCenterScreen();
                    Global.startPic.setOriginToCenterImage();
                    break;

                case 1:
                    Global.redButton = Content.Load<Texture2D>("Menu//red_button");
                    break;
                case 2:
                    Global.blueButton = Content.Load<Texture2D>("Menu//blue_button");
                    break;
                case 3:
                    Global.purpleButton = Content.Load<Texture2D>("Menu//purple_button");
                    break;
                case 4:
                    Global.gameOverImage = Content.Load<Texture2D>("game_over_scr");
                    break;
                case 5:
                    Global.level = Content.Load<Texture2D>("MapBackgrounds//levelblank");
                    break;
                case 6:
                    Global.darkness = Content.Load<Texture2D>("MapBackgrounds//crbk");
                    break;
                case 7:
                    Global.streetLight = Content.Load<Texture2D>("MapDetails//crstl");
                    break;
                case 8:
                    Global.lightGlow = Content.Load<Texture2D>("MapDetails//crl");
                    break;
                case 9:
                    // Assigns into an object that already lives on Global, so Global.policeStation
                    // must exist before this step. The same holds for player1, helicopter,
                    // roadSpikes, roadSpikesDim, roadSpikesBright and the glow rings in later
                    // steps.
                    Global.policeStation.image = Content.Load<Texture2D>("MapDetails//crbp");
                    break;
                case 10:
                    // Creates an empty 128 by 128 texture directly on the device instead of
                    // loading one through the content manager.
                    Global.blank = new Texture2D(graphics.GraphicsDevice, 128, 128);
                    break;
                case 11:
                    Global.center = Content.Load<Texture2D>("MapPieces//crgs");
                    break;
                case 12:
                    Global.centerAloneBig = Content.Load<Texture2D>("MapPieces//crsb");
                    break;
                case 13:
                    Global.centerAloneSmall = Content.Load<Texture2D>("MapPieces//crss");
                    break;
                case 14:
                    Global.innerCorner = Content.Load<Texture2D>("MapPieces//cric");
                    break;
                case 15:
                    Global.outerCorner = Content.Load<Texture2D>("MapPieces//croc");
                    break;
                case 16:
                    Global.outerVertical = Content.Load<Texture2D>("MapPieces//crov");
                    break;
                case 17:
                    Global.outerHorizontal = Content.Load<Texture2D>("MapPieces//croh");
                    break;
                case 18:
                    Global.singleWall = Content.Load<Texture2D>("MapPieces//crsv");
                    break;
                case 19:
                    Global.singleCross = Content.Load<Texture2D>("MapPieces//crst");
                    break;
                case 20:
                    Global.singleCorner = Content.Load<Texture2D>("MapPieces//crsc");
                    break;
                case 21:
                    Global.singleEndCap = Content.Load<Texture2D>("MapPieces//crse");
                    break;
                case 22:
                    Global.singleJunction = Content.Load<Texture2D>("MapPieces//crsj");
                    break;
                case 23:
                    Global.singleT = Content.Load<Texture2D>("MapPieces//crst2");
                    break;
                case 24:
                    Global.player1.image = Content.Load<Texture2D>("Cars//crsd");
                    break;
                case 25:
                    Global.sundayDriverImage = Content.Load<Texture2D>("Cars//crg1");
                    break;
                case 26:
                    // Cases 26 to 30 fill Global.copImages indices 0 to 4, so that array needs at
                    // least five slots. Likewise lights needs two, bonusItem seven and songList
                    // three.
                    Global.copImages[0] = Content.Load<Texture2D>("Cars//crp1");
                    break;
                case 27:
                    Global.copImages[1] = Content.Load<Texture2D>("Cars//crp2");
                    break;
                case 28:
                    Global.copImages[2] = Content.Load<Texture2D>("Cars//crp3");
                    break;
                case 29:
                    Global.copImages[3] = Content.Load<Texture2D>("Cars//crp4");
                    break;
                case 30:
                    Global.copImages[4] = Content.Load<Texture2D>("Cars//crp5");
                    break;
                case 31:
                    Global.lights[0] = Content.Load<Texture2D>("Cars//crp1blue");
                    break;
                case 32:
                    Global.lights[1] = Content.Load<Texture2D>("Cars//crp1red");
                    break;
                case 33:
                    Global.headLights = Content.Load<Texture2D>("Cars//headlights");
                    break;
                case 34:
                    Global.helicopter.image = Content.Load<Texture2D>("Cars//crc");
                    break;
                case 35:
                    // Unlike most cases, this step loads six textures in one frame.
                    Global.roadSpikes.image = Content.Load<Texture2D>("ScoreItems//crspike");
                    Global.roadSpikesDim.image = Content.Load<Texture2D>("ScoreItems//crspikeDimlight");
                    Global.roadSpikesBright.image = Content.Load<Texture2D>("ScoreItems//crspikeHighlight");
                    Global.glowRing1.image = Content.Load<Texture2D>("ScoreItems//glowRing1");
                    Global.glowRing2.image = Content.Load<Texture2D>("ScoreItems//glowRing2");
                    Global.glowRing3.image = Content.Load<Texture2D>("ScoreItems//glowRing3");
                    break;
                case 36:
                    Global.coin = Content.Load<Texture2D>("ScoreItems//crcoin");
                    break;
                case 37:
                    // Wraps the loaded sheet in an Animation built from 128 by 128 frames and two
                    // further numeric arguments whose meaning lives in the Animation class.
                    Global.moneySign = new Animation(Content.Load<Texture2D>("ScoreItems//crdollarsprite"), 128, 128, 4, 9);
                    break;
                case 38:
                    Global.tntSparks = new Animation(Content.Load<Texture2D>("ScoreItems//crspk"), 32, 32, 1, 5);
                    break;
                case 39:
                    Global.tnt = Content.Load<Texture2D>("ScoreItems//crtnt");
                    break;
                case 40:
                    Global.explosionAni = new Animation(Content.Load<Texture2D>("ScoreItems//explosion04"), 128, 128, 4, 5);
                    break;
                case 41:
                    Global.selectorBox = Content.Load<Texture2D>("whitebox");
                    break;
                case 42:
                    Global.bonusItem[0] = Content.Load<Texture2D>("BonusItems//Bag of Money");
                    break;
                case 43:
                    Global.bonusItem[1] = Content.Load<Texture2D>("BonusItems//Crowbar");
                    break;
                case 44:
                    Global.bonusItem[2] = Content.Load<Texture2D>("BonusItems//Flashlight 2");
                    break;
                case 45:
                    Global.bonusItem[3] = Content.Load<Texture2D>("BonusItems//Gold Bar 2");
                    break;
                case 46:
                    Global.bonusItem[4] = Content.Load<Texture2D>("BonusItems//Hammer");
                    break;
                case 47:
                    Global.bonusItem[5] = Content.Load<Texture2D>("BonusItems//Hand Saw");
                    break;
                case 48:
                    Global.bonusItem[6] = Content.Load<Texture2D>("BonusItems//Ski Mask");
                    break;
                case 49:
                    Global.coin_sfx = Content.Load<SoundEffect>("SoundFX//CopsNRobbersCoinPickup");
                    break;
                case 50:
                    Global.cashRegister_sfx = Content.Load<SoundEffect>("SoundFX//CashRegister");
                    break;
                case 51:
                    Global.blowOut_sfx = Content.Load<SoundEffect>("SoundFX//BlowOut");
                    break;
                case 52:
                    Global.explosion_sfx = Content.Load<SoundEffect>("SoundFX//Explosion");
                    break;
                case 53:
                    Global.helicopter_sfx = Content.Load<SoundEffect>("SoundFX//Helicopter");
                    break;
                case 54:
                    Global.dropSpike_sfx = Content.Load<SoundEffect>("SoundFX//SpikeStrip");
                    break;
                case 55:
                    Global.siren_sfx = Content.Load<SoundEffect>("SoundFX//Siren1");
                    break;
                case 56:
                    Global.busted_sfx = Content.Load<SoundEffect>("SoundFX//BustedVox");
                    break;
                case 57:
                    Global.ohYeah_sfx = Content.Load<SoundEffect>("SoundFX//OhYeah_VOX");
                    // This step loads three sound effects in one frame.
                    Global.ready_sfx = Content.Load<SoundEffect>("SoundFX//ReadyVox");
                    Global.go_sfx = Content.Load<SoundEffect>("SoundFX//Go");
                    break;
                case 58:
                    Global.bonus_sfx = Content.Load<SoundEffect>("SoundFX//BonusLoop");
                    break;
                case 59:
                    Global.menuUp_sfx = Content.Load<SoundEffect>("SoundFX//MenuUp");
                    break;
                case 60:
                    Global.menuDown_sfx = Content.Load<SoundEffect>("SoundFX//MenuDown");
                    break;
                case 61:
                    Global.menuSelect_sfx = Content.Load<SoundEffect>("SoundFX//MenuSelect");
                    break;
                case 62:
                    Global.songList[0] = Content.Load<Song>("Music//CopsNRobbers_Dollars");
                    break;
                case 63:
                    Global.songList[1] = Content.Load<Song>("Music//CopsNRobbers_AnotherStart");
                    break;
                case 64:
                    Global.songList[2] = Content.Load<Song>("Music//CopsNRobbers_ILikeMoney_Revised");
                    break;
                case 65:
                    // Cases 65 to 69 call each screen's own LoadContent, one screen per frame,
                    // after all shared Global assets above have loaded.
                    Global.startScreen.LoadContent();
                    break;
                case 66:
                    Global.gamePlayScreen.LoadContent();
                    break;
                case 67:
                    Global.highScoreScreen.LoadContent();
                    break;
                case 68:
                    Global.creditScreen.LoadContent();
                    break;
                case 69:
                    Global.editorScreen.LoadContent();
                    break;
                case 70:
                    // Runs after the gameplay screen's LoadContent in case 66.
                    Global.gamePlayScreen.LoadHighScores();
                    break;
                case 71:
                    // All done!
                    Global.loadComplete = true;
                    // Because loadComplete is now true, the increment below is skipped and
                    // loadStep stays at 71. Further Update calls re-enter this case and leave the
                    // state unchanged.
                    break;
                default:
                    // Only reached when loadStep has been set outside 0 to 71 elsewhere. The step
                    // is logged and the counter still advances.
                    Debug.WriteLine("LoadingScreen.cs-Update method: loading step missing " + Global.loadStep);
                    break;
            }

            // Set after the first Update. A Draw before any Update would divide by zero here.
            maxLoadCount = 71f;

            if (!Global.loadComplete) Global.loadStep++;

        }

        /// <summary>
        /// Renders the progress box into outputScreen, restores the back buffer as the render
        /// target, and hands back the shared wrapper pointing at outputScreen. Each call overwrites
        /// the previous frame's contents.
        /// </summary>
        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            // Creates a new depth-stencil state with depth testing on each time Draw runs.
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
            // Clears only the colour target to fully transparent black, so whatever the caller
            // draws behind the returned image shows through around the box.
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);

            // The percentage is truncated, not rounded. For example, loadStep 35 gives 35 / 71 *
            // 100 = 49.29, shown as "49% Loaded."
            string output = (int)((Global.loadStep / maxLoadCount) * 100) + "% Loaded.";
            Vector2 fontOrigin = Global.font.MeasureString(output);
            // Half the measured text size centres the string on its draw position, matching the
            // box that is centred through textBoxOrigin.
            fontOrigin /= 2;

            // Non-premultiplied blending is used for the box and text, and Immediate mode draws
            // each sprite as it is submitted.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);


            spriteBatch.Draw(Global.textBox, Global.NewVector(Global.centerScreen - positionOffset), null, Color.White, 0f, textBoxOrigin, Global.NewVector(textBoxScale), SpriteEffects.None, 0f);
            // Drawn at the same point as the box, after it, so the black text sits on top of the
            // box and centred within it.
            spriteBatch.DrawString(Global.font, output, Global.NewVector(Global.centerScreen - (positionOffset)), Color.Black, 0f, fontOrigin, Global.NewVector(Vector2.One), SpriteEffects.None, 0f);

            spriteBatch.End();

            //reset render target
            graphics.GraphicsDevice.SetRenderTarget(null);

            // Points the wrapper at the render target itself. Callers receive the same object each
            // frame, and its image changes on the next Draw.
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();

            return results;

        }

    }
}
