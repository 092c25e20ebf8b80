/*
 * Renders the instruction text into an off-screen render target the size of the back buffer and
 * returns it wrapped in a Texture2DwithFormat centred on screen. The constructor takes shared
 * graphics objects from Global, Initialize creates the result wrapper and resets the fade, and
 * LoadContent takes the shared sprite batch, so all three must run before Draw. Update fades alpha
 * up while fadeIn is set and down once a confirm or back input clears it, publishing visibility
 * through Global.instructionScreenActive. Draw reads that flag, so it shows the state left by the
 * last Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using EasyStorage;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Screen that fades in and out to show the game instructions.
    /// </summary>
    public class InstructionScreen
    {
        // Graphics veriables
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;
        RenderTarget2D outputScreen;
        Texture2DwithFormat results;
        Color alphaColor;
        float alpha;  //  0 is full transparent, 255 is full opaque.
        /// <summary>
        /// Nothing in this class sets this to true; Update only clears it to start the fade-out.
        /// </summary>
        public bool fadeIn;

        public InstructionScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;

            // Size and format match the back buffer, so the centred result covers the full screen.
            outputScreen = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth, graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, false, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24);

        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.
        /// </summary>
        public void Initialize()
        {
            // Created here rather than in the constructor, so Draw fails on a null wrapper unless
            // Initialize ran first.
            results = new Texture2DwithFormat(graphics, true);

            Global.instructionScreenActive = false;
            alphaColor = Color.White;
            alpha = 0.0f;
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;

        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        public void UnloadContent()
        {
        }


        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Update(GameTime gameTime)
        {
            Global.mazeDisplay.active = false;

            // Input only counts while fadeIn is set. It plays the menu sound once and switches to
            // fading out, so repeated presses during the fade-out do nothing.
            if ((XNA_Global.keyHitOnce(Keys.Space) || XNA_Global.keyHitOnce(Keys.Escape) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.B) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Start) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Back)) && fadeIn)
            {
                Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                Global.menuSelect_sfx_inst.Play();
                // The product of the two volume settings is clamped to 0..1; for example 0.8 * 1.5
                // = 1.2 is played at 1.0.
                Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);
                fadeIn = false;
            }

            // This is a step per Update call, not per second. A full fade from 0 to 255 takes 255
            // / 7.5 = 34 calls.
            float fadeRate = 7.5f;
            if (fadeIn) alpha = MathHelper.Clamp(alpha + fadeRate, 0f, 255f);
            else alpha = MathHelper.Clamp(alpha - fadeRate, 0f, 255f);

            // Only the alpha channel of white changes. The clamp above keeps the byte cast in
            // range.
            alphaColor.A = (byte)alpha;

            // The flag stays true through the whole fade-out. The clamp makes alpha land exactly
            // on 0, so it does turn false.
            if (alpha == 0f) Global.instructionScreenActive = false;
            if (alpha > 0f) Global.instructionScreenActive = true;
        }

        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            //Set the output rendering screen
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            // Cleared to fully transparent black each call, so the returned texture is empty while
            // the screen is inactive.
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);

            if (Global.instructionScreenActive)
            {
                spriteBatch.Begin();
                //Draw background
                spriteBatch.Draw(Global.blackSquare, Global.centerScreen, null, alphaColor, 0, Global.centerImage(Global.blackSquare), new Vector2(3.1f, 1.55f),
                    SpriteEffects.None, 0);
                // The frame uses the same centre and scale as the black square behind it, so the
                // two line up.
                spriteBatch.Draw(Global.menuBox, Global.centerScreen, null, alphaColor, 0, Global.centerImage(Global.menuBox), new Vector2(3.1f, 1.55f),
                    SpriteEffects.None, 0);

                string text = "Instructions:\n-------------\n";
                text += "Dpad/Left thumbstick to move in a direction.  You will keep heading that\n";
                text += "direction till you hit a wall or hit a different direction.  It will remember\n";
                text += "the last direction selected to go around corners further along the way.\n\n";
                text += "A button drops a lit stick of dynamite which will destroy cops(500 pts each).\n";
                text += "A button also selects a highlighted option in most cases.\n\n";
                text += "Collect the yellow coins to score points(25 pts each).  When all the yellow\n";
                text += "coins are collected, then you shall move to the next level, and difficulty\n";
                text += "may increase.  Every 10,000 pts you earn a bonus life.\n\n";
                text += "Spinning dollar signs are worth points(100 pts each), but they also are the\n";
                text += "cop pay off.  Cops will slow and not arrest you until you steal again by\n";
                text += "taking more yellow coins.\n\n";
                text += "Hit start for the pause screen, and back should exit most options and the game.";
                
                // Half the unscaled text size is used as the origin, so the text block is centred
                // on the viewport. The 0.5 scale is applied around that origin.
                Vector2 FontOrigin = Global.font.MeasureString(text);
                FontOrigin /= 2;

                spriteBatch.DrawString(Global.font, text, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f), alphaColor,0f, FontOrigin, new Vector2(0.5f, 0.5f), SpriteEffects.None, 0);
                spriteBatch.End();
            }

            // Switches back to the back buffer so later drawing goes to the screen, not this
            // target.
            graphics.GraphicsDevice.SetRenderTarget(null);

            // The same wrapper and render target are reused on every call, so the next Draw
            // overwrites what an earlier caller received.
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();
            return results;
        }

    }
}
