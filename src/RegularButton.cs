using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Momentary button. A click turns UI_Value on, and it switches off on its own after duration
    /// milliseconds.
    /// </summary>
    public class RegularButton : XNA_UI
    {
        private GraphicsDevice graphDev;
        private SpriteBatch spriteBatch;
        private MouseState mouseState;//the state of the mouse
        private MouseState prev_mouseState;//the previous state of the mouse
        private SpriteFont font;//the font that we will use

        //body
        public Vector2 position;//top left of rectangle
        public Vector2 size;//read only
        private Vector2 padding;//read only ~ readjust size while setting
        //button background color
        public Texture2D selectedImage;//colored rectangle (for demo) ~ will look nicer with art assets
        public Texture2D unselectedImage;//colored rectangle (for demo) ~ will look nicer with art assets
        private Texture2D activeImage;//the active image based on the state
        private bool mouseOver;//true if mouse hovering button

        //text
        private string buttonText;//text that shows on button
        public Color buttonTextColor;//the color of the text

        //logic
        public bool UI_Value;//true for pressed false for not pressed
        public float duration;//how long button is pressed
        private float currTimer;//accumulate the time the button is pressed

        //properties
        public SpriteFont Font { set { font = value; } }

        public Vector2 Padding 
        { 
            set 
            { 
                // Measures the current text plus padding on both sides, so set ButtonText before
                // Padding. Setting ButtonText afterwards drops the padding from size.
                padding = value;
                if (font != null)//if font exists, adjust size by new padding
                    size = font.MeasureString(buttonText) + padding * 2;
            } 
        }

        public bool MouseOver//read only
        {
            get { return mouseOver; }
        }

        public string ButtonText 
        { 
            set 
            { 
                buttonText = value;
                // This size covers the text alone, with no padding.
                if (font != null)
                    size = font.MeasureString(buttonText);//automatic update based on string length ~ possibility of being outside of rectangle
            } 
        }

        //constructor
        public RegularButton(GraphicsDeviceManager gdm, SpriteBatch sb, SpriteFont newfont)
        {
            graphDev = gdm.GraphicsDevice;
            spriteBatch = sb;
            font = newfont;//assign SpriteFont

            prev_mouseState = Mouse.GetState();

            //init position and size
            position = Vector2.Zero;
            size = new Vector2(10, 10);

            //create bland rectangles
            selectedImage = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d
            unselectedImage = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d

            //solid colored rectangles (white) (blue)
            Color[] data = new Color[selectedImage.Width * selectedImage.Height];//create as many colors as needed to fill the area of the texture2d
            Color[] data2 = new Color[selectedImage.Width * selectedImage.Height];//create as many colors as needed to fill the area of the texture2d
            for (int i = 0; i < data.Length; ++i)
            {//iterate through this color array
                data[i] = new Color(255, 255, 255, 255);//set every color to be white
                data2[i] = new Color(0, 0, 255, 255);//set every color to be blue
            }
            //draw
            selectedImage.SetData(data);//send the texturedata to change the texture2d and "draw" the texture2d
            unselectedImage.SetData(data2);//send the texturedata to change the texture2d and "draw" the texture2d
            //set the default state, set this last
            activeImage = unselectedImage;

            //init text color
            buttonText = "";
            buttonTextColor = Color.Black;//Black so we can see something

            //set to default state
            UI_Value = false;
            // In milliseconds. At 60 frames per second, about 16.7 ms each, the button clears on
            // roughly the 15th update after the click.
            duration = 250;//how long button will be pressed on success
            currTimer = 0.0f;
        }

        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;
            mouseOver = false;

            //setup logic for rectangle column
            Rectangle buttonRect = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);

            //if mouse over test for the condition of click
            if (buttonRect.Contains(mousePos))
                mouseOver = true;

            //if not contained, it will initial as false default to image selectedImage
            if (mouseOver == true && mouseState.LeftButton == ButtonState.Pressed && prev_mouseState.LeftButton != ButtonState.Pressed)
            {
                // It is a toggle, so a second click within the duration turns the button off
                // early.
                UI_Value = !UI_Value;//toggle boolean
                currTimer = 0.0f;//reset timer
            }

            //select one of two images to draw
            if (UI_Value)//if checked 
                activeImage = selectedImage;
            else//if unchecked
                activeImage = unselectedImage;

            //if this button;s state is on, timer will accumulate, otherwise -> convert this state to false when time frame for button is finished 
            if (UI_Value)
            {
                // Time counts only while the button is on. The reset on expiry means the next
                // click starts a full period.
                currTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                //timer surpasses its value then turn off this button
                if (currTimer > duration)
                {
                    UI_Value = false;//turn of button
                    currTimer = 0.0f;//reset timer
                }
            }
            

            prev_mouseState = mouseState;
        }


        /// <summary>
        /// The 10x10 texture is stretched to size, and the text is offset by padding from the
        /// top-left corner.
        /// </summary>
        public void Draw()
        {
            //draw the rectangle on screen
            spriteBatch.Draw(activeImage, new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y), Color.White);
            //draw the text of button this on screen
            if (font != null)//remember to initilaize SpriteFont
                spriteBatch.DrawString(font, buttonText, position + padding, buttonTextColor);
        }
    }
}
