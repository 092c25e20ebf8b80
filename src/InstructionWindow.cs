/*
 * Draws a help overlay listing the key and mouse controls of a level editor. The constructor loads
 * the font and text box and builds the message once. It also stores half the message's measured
 * size as the text origin. draw then renders the box and the text centred 64 pixels left of the
 * viewport centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    class InstructionWindow
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;

        SpriteFont font;
        string message;
        Texture2D textBox;

        /// <summary>
        /// draw does not check active; the caller decides whether to call it.
        /// </summary>
        public bool active;
        Vector2 offset;

        public InstructionWindow()
        {
            graphics = Global.graphics;
            Content = Global.content;
            // Content is loaded here, so Global.graphics, Global.content and Global.spriteBatch
            // must already be set when the window is constructed.
            spriteBatch = Global.spriteBatch;

            active = false;
            font = Content.Load<SpriteFont>("EditorFont");
            textBox = Content.Load<Texture2D>("Menu//textbox");

            message = "Instructions:  (hit F1 to toggle this window open/close)\n\n";
            message += "Mouse left click: Draw active selected item at mouse position in edit area.\n";
            message += "Mouse right click: Set active selected item with item at mouse position in edit area.\n\n";
            message += "                Space bar: Show full pallette of items to place.\n\n";
            message += "P: Hide police station roof.                   Tidle(~): Toggle day/night.\n";
            message += "Up arrow: Cycle selected item up.              Down arrow: Cycle selected item down.\n";
            message += "Backspace: Set selected item to clear/erase.   Delete: Clear entire edit area.\n\n";
            message += "Page up: Go to next level.                     Page down: Go back to prior level.\n";
            message += "S: Save current level.                         Escape: Exit the program.";

            // Precomputing half the text size lets draw centre the text without measuring it each
            // frame.
            offset = font.MeasureString(message);
            offset = offset / 2;
        }

        public void draw()
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            // The box is centred on the same point as the text and stretched 1.6 times wide and
            // 1.1 times tall to frame it.
            spriteBatch.Draw(textBox, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f - 64, graphics.GraphicsDevice.Viewport.Height / 2f), null, Color.White,
                0, new Vector2(textBox.Width / 2f, textBox.Height / 2f), new Vector2(1.6f, 1.1f), SpriteEffects.None, 0);

            // The text is drawn black at scale 1, pivoting on the stored offset.
            spriteBatch.DrawString(font, message, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f - 64, graphics.GraphicsDevice.Viewport.Height / 2f), Color.Black,
                0, offset, new Vector2(1,1), SpriteEffects.None, 0);


            spriteBatch.End();

        }
    }
}
