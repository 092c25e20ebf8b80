/*
 * Renders a blank scene. It draws Global.defaultScreen into its own full-screen render target and
 * returns that target, centred, for the caller to composite. The constructor needs Global.graphics
 * to be ready. Initialize creates the returned wrapper and LoadContent takes the shared sprite
 * batch, so both must run before Draw or it hits a null reference.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Cops_N_Robbers
{
    public class EmptyScreen
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        //Stores the content of game resources like textures
        private ContentManager Content;

        //Role: This will be the Output screen of the level object
        private RenderTarget2D outputScreen;

        //Role: Actual output of this screen
        private Texture2DwithFormat results;

        public EmptyScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;

            // Sized and formatted like the back buffer so the returned image maps one to one onto
            // the screen; no mipmaps, 24-bit depth.
            outputScreen = new RenderTarget2D(graphics.GraphicsDevice,
                graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                false,
                graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                DepthFormat.Depth24);
        }

        public void Initialize()
        {
            results = new Texture2DwithFormat(graphics, true);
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
            // Slot 0 holds a special state and slot 1 the current scene; this screen only gets
            // past here when both are None.
            if (Global.gameState[0] != GameState.None || Global.gameState[1] != GameState.None) return;

        }

        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
            // Only the colour target is cleared, to fully transparent black, so undrawn areas stay
            // see-through when composited; the depth and stencil arguments are ignored with this
            // option.
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            spriteBatch.Draw(Global.defaultScreen.image,
                    Global.defaultScreen.position,
                    Global.defaultScreen.sourceRectangle,
                    Global.defaultScreen.color,
                    Global.defaultScreen.rotation,
                    Global.defaultScreen.origin,
                    Global.defaultScreen.scaleV,
                    Global.defaultScreen.spriteEffects,
                    Global.defaultScreen.layerdepth);

            spriteBatch.End();

            // Restores the back buffer so the caller's later drawing does not land in this
            // screen's target.
            graphics.GraphicsDevice.SetRenderTarget(null);

            // results is the same object on every call and its image is the render target itself,
            // so the next Draw overwrites what an earlier call returned.
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();

            //Return the draw results
            return results;
        }
    }
}
