using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Movement state for a maze character. Directions are held as Keys values, with Escape used as
    /// the "none" value.
    /// </summary>
    public class GameObject
    {
        public Texture2D image;
        // Starting position on map.  Used for centering using map data values
        public Vector2 startPoint;
        public Vector2 startPos;
        public Vector2 endPos;
        // Speed of which that determines how fast the character moves per X milliseconds
        public float speed;
        // Time that accumulates and determines if speed gets applied (i.e. when speedTimer >= speed)
        public float speedTimer;
        // Distances needed for the character to travel before being able to turn
        public float travel;
        // Angle of which the character is at
        public float rotation;
        public float rotationPrev;
        public bool active;
        public int lives;
        public int activateLevel; // Flag used to determine if the cop or burgler should start at this level and forth

        // Where the object is going
        public Keys heading;

        // Previous heading
        public Keys prevHeading;

        // holds count of number of level using current heading
        public int numOfSameHeading;

        // Flags to determine if it's able to go up, down, left, right
        public Keys canGoUp, canGoDown, canGoLeft, canGoRight;
        // Flags to determine if it's able to go up, down, left, right for the previous level
        public Keys canGoUpPrev, canGoDownPrev, canGoLeftPrev, canGoRightPrev;

        // Constructor
        public GameObject()
        {
            startPoint = Vector2.One;
            startPos = Vector2.One;
            endPos = Vector2.One;
            speed = 0.0f;
            speedTimer = 0.0f;
            travel = 0.0f;
            rotation = 0.0f;
            rotationPrev = 0.0f;
            active = true;
            // Each character starts with 3 lives.
            lives = 3;
            activateLevel = 0;

            heading = Keys.Escape;

            canGoUp = Keys.Escape;
            canGoDown = Keys.Escape;
            canGoLeft = Keys.Escape;
            canGoRight = Keys.Escape;

            canGoUpPrev = Keys.Escape;
            canGoDownPrev = Keys.Escape;
            canGoLeftPrev = Keys.Escape;
            canGoRightPrev = Keys.Escape;
        }
    }





    /// <summary>
    /// The credits screen, drawn over the start picture.
    /// </summary>
    public class CreditScreen
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;

        RenderTarget2D outputScreen;
        Texture2DwithFormat results;

        // Credit Screen
        public Texture2DwithFormat creditScreen;


        public CreditScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;
            outputScreen = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
               graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, false, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24);
        }

        public void Initialize()
        {
            results = new Texture2DwithFormat(graphics,true);
        }

        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;
            creditScreen = new Texture2DwithFormat(graphics,true);
            
            // The image is centred on the screen by setting both its origin and its position to
            // centre.
            creditScreen.image = Content.Load<Texture2D>("credit_scrnA");
            creditScreen.setOriginToCenterImage();
            creditScreen.setPositionToCenterScreen();
        }

        public void UnloadContent()
        {
            
        }

        public void Update(GameTime gameTime)
        {
            // Input is handled only while no transition is pending and this is the current scene.
            if (Global.gameState[0] != GameState.None || Global.gameState[1] != GameState.CreditsScreen) return;

            if (XNA_Global.keyHitOnce(Keys.Escape) || XNA_Global.keyHitOnce(Keys.Space) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.B)) {
                Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                Global.menuSelect_sfx_inst.Play();
                Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0, 1); 

                // State slot 2 appears to hold the transition target. Slot 0 is set back to
                // Transition to begin the move to the start screen.
                Global.gameState[0] = GameState.Transition;
                Global.gameState[2] = GameState.StartScreen;
            }
        }

        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState { DepthBufferEnable = true };
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0,0,0,0), 0, 0);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            // The start picture is drawn first so the credits image sits on top of it.
            spriteBatch.Draw(Global.startPic.image, Global.startPic.position,
                Global.startPic.sourceRectangle, Global.startPic.color,
                Global.startPic.rotation, Global.startPic.origin,
                Global.startPic.scaleV, Global.startPic.spriteEffects, Global.startPic.layerdepth);

            // Draw Credit Screen 
            spriteBatch.Draw(creditScreen.image, creditScreen.position,
                creditScreen.sourceRectangle, creditScreen.color,
                creditScreen.rotation, creditScreen.origin, creditScreen.scaleV,
                creditScreen.spriteEffects, creditScreen.layerdepth);

			spriteBatch.End();

            graphics.GraphicsDevice.SetRenderTarget(null);
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();
            return results;
        }
    }
}
