/*
 * Shows a confirmation box that fades in and out over the current scene. Update reads confirm and
 * cancel input only while fadeIn is set. Confirm either flags the game to exit or queues a
 * transition to the start screen, depending on the game state, and both keys start the fade-out.
 * Draw renders the box into its own render target and returns it wrapped in the
 * Texture2DwithFormat created by Initialize, so Initialize and LoadContent must run before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cops_N_Robbers
{
    public class DialogueBoxScreen
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;

        /// <summary>
        /// The box is drawn into this screen-sized target so the caller can composite it like any
        /// other scene layer.
        /// </summary>
        RenderTarget2D outputScreen;
        Texture2DwithFormat results;

        Color alphaColor;
        float alpha;
        /// <summary>
        /// Callers set fadeIn to open the dialog; clearing it starts the fade-out.
        /// </summary>
        public bool fadeIn;

        public DialogueBoxScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;
            outputScreen = new RenderTarget2D(graphics.GraphicsDevice, graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
               graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, false, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24);
        }

        public void Initialize()
        {
            results = new Texture2DwithFormat(graphics,true);

            // Global.DialogueBoxScreenActive is derived from alpha in Update and tells other code
            // whether the dialog is visible.
            Global.DialogueBoxScreenActive = false;

            alphaColor = Color.White;
            alpha = 0;
        }

        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;
        }

        public void UnloadContent()
        {
            
        }

        public void Update(GameTime gameTime)
        {
            // The maze display is switched off on every update this runs.
            Global.mazeDisplay.active = false;


            // Poll for current keyboard state
            if ((XNA_Global.keyHitOnce(Keys.Enter) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Start)) && fadeIn)
            {
                Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                Global.menuSelect_sfx_inst.Play();
                Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0, 1); 

                // What confirm does depends on the current state. Confirming on the start screen
                // quits the game, while confirming from pause queues a transition back to the
                // start screen.
                if (Global.gameState[0] == GameState.None && Global.gameState[1] == GameState.StartScreen)
                {
                    Global.exitGame = true;
                }
                else if (Global.gameState[0] == GameState.Pause)
                {
                    Global.gameState[0] = GameState.Transition;
                    Global.gameState[2] = GameState.StartScreen;
                }

                // Because fadeIn is cleared here, the cancel check below fails in the same update,
                // so one press plays only one sound.
                fadeIn = false;
            }
            if ((XNA_Global.keyHitOnce(Keys.Escape) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.B) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Back)) && fadeIn)
            {
                Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                Global.menuSelect_sfx_inst.Play();
                Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0, 1); 

                fadeIn = false;
            }


            // At 7.5 per update, a full fade from 0 to 255 takes 34 updates.
            float alphaSpeed = 7.5f;

            if (fadeIn) alpha = MathHelper.Clamp(alpha + alphaSpeed, 0, 255);
            else alpha = MathHelper.Clamp(alpha - alphaSpeed, 0, 255);

            // Only the alpha byte changes; RGB stays white, so the box and text are tinted only
            // through their transparency.
            alphaColor.A = (byte)alpha;

            // The dialog stays active for the whole fade-out and goes inactive only once alpha is
            // clamped to exactly 0.
            if (alpha == 0) {
                Global.DialogueBoxScreenActive = false;
            }
            if (alpha > 0) {
                Global.DialogueBoxScreenActive = true;
            }
        }

        

        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState { DepthBufferEnable = true };
            // Clearing to transparent black means that, when the dialog is inactive, the returned
            // texture is empty and overlays nothing.
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0,0,0,0), 0, 0);

            if (Global.DialogueBoxScreenActive)
            {
                spriteBatch.Begin();

                spriteBatch.Draw(Global.blackSquare, Global.centerScreen, null, alphaColor,
                    0, Global.centerImage(Global.blackSquare), Global.NewVector(new Vector2(3.1f, 1.55f)), SpriteEffects.None, 0);

                spriteBatch.Draw(Global.menuBox, Global.centerScreen, null, alphaColor,
                    0, Global.centerImage(Global.menuBox), Global.NewVector(new Vector2(3.1f, 1.55f)), SpriteEffects.None, 0);

                string message;

                message = "Are you sure you want to exit?\n";
                message += "You are about to exit to the Xbox Dashboard!\n";
                message += "Press A to exit or B to cancel.\n";


                // Half the measured text size is used as the origin, so the text block is centred
                // on the viewport centre.
                Vector2 origin = Global.font.MeasureString(message);
                origin = origin / 2;

                spriteBatch.DrawString(Global.font, message,
                    new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f), alphaColor,
                    0, origin, Global.NewVector(new Vector2(0.5f, 0.5f)), SpriteEffects.None, 0);

                spriteBatch.End();
            }
            
            

            // The back buffer must be restored before outputScreen can be used as a texture by the
            // caller.
            graphics.GraphicsDevice.SetRenderTarget(null);

            // The same results object is returned every call, repointed at outputScreen and
            // recentred.
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();
            return results;
        }
    }
}
