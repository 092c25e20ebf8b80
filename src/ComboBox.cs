using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Dropdown list. The main box shows the selected option, and a click opens rows stacked below
    /// it, each the same size as the main box.
    /// </summary>
    public class ComboBox : XNA_UI
    {
        private GraphicsDevice graphDev;
        private SpriteBatch spriteBatch;
        private MouseState mouseState;//the state of the mouse
        private MouseState prev_mouseState;//the previous state of the mouse

        public Vector2 position;
        /// <summary>
        /// Only ever grows, so it ends up fitting the widest and tallest option added.
        /// </summary>
        private Vector2 size;//read only ~ dependent on largest option text size
        private Texture2D selected, unselected;//how to draw the combobox
        private bool useCustomBackground;
        private Texture2D customBackground;
        private Vector2 padding;//space between text and rect
        private SpriteFont font;//dedicated to combobox
        private bool mouseOver;//handle mouse hover

        private List<string> options;//list of options to select from
        private bool showOptions;//toggle view//set to hidden initially
        private int hoverOption;//upon select, set selectOption to hoverOption
        private int selectedOption;//read only ~ selected option for "last" button pressed

        public Color textMainColor, textHoverColor, textSelectedColor;

        //properties
        public Vector2 Size 
        {
            get { return size; }
        }

        public Texture2D CustomBackground 
        {
            set 
            { 
                customBackground = value;
                useCustomBackground = true;
            }
        }

        public Vector2 Padding 
        { 
            set { padding = value; } 
        }

        public SpriteFont Font { set { font = value; } }

        public bool MouseOver 
        {
            get { return mouseOver; }
        }

        public int UI_HoverValue 
        {
            get { return hoverOption; }
        }

        public int UI_Value 
        {
            get { return selectedOption; }
            set 
            {
                selectedOption = value;
                // Keeps the index inside the option list, so Draw can index options directly.
                selectedOption = (int)MathHelper.Clamp(selectedOption, 0, options.Count - 1);
            }

        }

        public ComboBox(GraphicsDeviceManager gdm, SpriteBatch sb, SpriteFont newfont)
        {
            graphDev = gdm.GraphicsDevice;//set GraphicsDevice
            spriteBatch = sb;//set SpriteBatch
            font = newfont;
            useCustomBackground = false;
            position = Vector2.Zero;
            // This starting 10x10 acts as a minimum, because AddOption only enlarges size.
            size = new Vector2(10, 10);

            //create bland rectangles
            selected = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d
            unselected = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d

            //solid colored rectangles (white) (blue)
            Color[] data = new Color[selected.Width * selected.Height];//create as many colors as needed to fill the area of the texture2d
            Color[] data2 = new Color[selected.Width * selected.Height];//create as many colors as needed to fill the area of the texture2d
            for (int i = 0; i < data.Length; ++i)
            {//iterate through this color array
                data[i] = new Color(255, 255, 255, 255);//set every color to be white
                data2[i] = new Color(0, 0, 255, 255);//set every color to be blue
            }
            //draw
            selected.SetData(data);//send the texturedata to change the texture2d and "draw" the texture2d
            unselected.SetData(data2);//send the texturedata to change the texture2d and "draw" the texture2d

            options = new List<string>();//create new list of strings (options)
            showOptions = false;//initialize state to false

            textMainColor = Color.Black;
            textHoverColor = Color.Blue;
            textSelectedColor = Color.Red;

            prev_mouseState = Mouse.GetState();
        }


        //functions
        public void AddOption(string newOption)
        {
            // Each new option is measured with padding on both sides. For example, text 80x20 with
            // padding 5 gives 90x30, and size grows only if that is larger.
            options.Add(newOption);
            //size updates from string
            Vector2 msgsize = Vector2.Zero;
            if (font != null)
                msgsize = font.MeasureString(newOption);
            msgsize += padding * 2;
            if (msgsize.X > size.X) //width needs to accommodate the longest option
                size.X = msgsize.X;
            if (msgsize.Y > size.Y)//height is the same for all options
                size.Y = msgsize.Y;

            //update shape of the rectangles
            selected.Dispose();
            unselected.Dispose();
            selected = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d
            // The textures are rebuilt at the new size after every add.
            unselected = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d
            //solid colored rectangles (white) (blue)
            Color[] data = new Color[selected.Width * selected.Height];//create as many colors as needed to fill the area of the texture2d
            Color[] data2 = new Color[selected.Width * selected.Height];//create as many colors as needed to fill the area of the texture2d
            for (int i = 0; i < data.Length; ++i)
            {//iterate through this color array
                data[i] = new Color(255, 255, 255, 255);//set every color to be white
                data2[i] = new Color(0, 0, 255, 255);//set every color to be blue
            }
            //draw
            selected.SetData(data);//send the texturedata to change the texture2d and "draw" the texture2d
            unselected.SetData(data2);//send the texturedata to change the texture2d and "draw" the texture2d
        }
        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;
            bool overOption = false;
            // The main box test uses strict comparisons, so its border pixels do not count as
            // hovered.
            mouseOver = false;
            //mouse within this UI (not options) ~ set special condition to true ?
            if (mouseState.X > (int)position.X && mouseState.X < (int)(position.X + size.X) && mouseState.Y > (int)position.Y && mouseState.Y < (int)(position.Y + size.Y))
                mouseOver = true;

            //iterate through options
            if (showOptions == true)
            {
                // Rows are spaced size.Y + 1 apart, which matches the offsets in Draw so the hit
                // areas line up with what is drawn. With size.Y 30, row 0 starts 31 below position
                // and row 1 starts 62 below.
                int accumY_options = (int)size.Y + 1;//the accumulated y position for each option (default first option is one past main rectangle)
                //iterate through options
                for (int i = 0; i < options.Count; i++)
                {
                    //both dropdown options and main rectangle to activate special draws (mouseInside = true)
                    if (mouseState.X > (int)position.X && mouseState.X < (int)(position.X + size.X) && mouseState.Y > (int)(position.Y + accumY_options) && mouseState.Y < (int)(position.Y + size.Y + accumY_options))
                    {
                        // hoverOption is only written while over a row, so it keeps its last value
                        // after the mouse leaves.
                        hoverOption = i;
                        mouseOver = true;
                        overOption = true;
                    }
                    accumY_options += (int)size.Y + 1;
                }
            }

            // Only a new press counts. A press while closed and hovered opens the list, a press
            // while open closes it, and a press anywhere else closes it.
            if (mouseOver && showOptions == false)
            {
                //show options if nothing is found in options
                if (mouseState.LeftButton == ButtonState.Pressed && prev_mouseState.LeftButton != ButtonState.Pressed)
                {
                    showOptions = true;
                }
            }
            else if (mouseOver && showOptions == true)
            {
                //in the case options are shown and the user presses one of the keys
                if (mouseState.LeftButton == ButtonState.Pressed && prev_mouseState.LeftButton != ButtonState.Pressed)
                {
                    //check if and which option is this after buttons are shown
                    if (overOption)
                        selectedOption = hoverOption;//if within option lets set selection
                    // The list also closes when the click lands on the main box rather than a row,
                    // so the main box toggles the list.
                    showOptions = false;
                }
            }
            //in the case of user no longer hovering over the main combobox while options are up
            else if (!mouseOver)
            {
                //hide options when clicking elsewhere
                if (mouseState.LeftButton == ButtonState.Pressed && prev_mouseState.LeftButton != ButtonState.Pressed)
                {
                    showOptions = false;
                }
            }
            // Stored after all the checks, so a button held down does not fire again on later
            // frames.
            prev_mouseState = mouseState;//toggle last mouse's state
        }


        public void Draw()
        {
            Texture2D buttonImage;
            // Matches the position in options, so each row can be compared with the hover and
            // selected indices.
            int indexCount = 0;//count through all strings (to compare against hover and selected options)
            Vector2 textOffset = Vector2.Zero;//represents accumulation offset in y-axis for text options
            Color buttonTextColor = Color.Black;//temporary

            // The same background is drawn for the main box and every row. The blue texture is
            // never drawn here.
            if (useCustomBackground)//use the custom background image provided
                buttonImage = customBackground;
            else//use the default white rectangle background image
                buttonImage = selected;

            //draw first box always
            spriteBatch.Draw(buttonImage, new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y), Color.White);
            //draw text most chosen option if any
            if (font != null && options.Count > 0)
                spriteBatch.DrawString(font, options[selectedOption], position + textOffset + padding, buttonTextColor);

            //after drawing first box, setup offset for next drawables
            textOffset.Y += size.Y + 1;

            // Rows are drawn only while open, at the same offsets Update uses for hit testing.
            if (showOptions)
            {
                //loop through strings and draw boxes
                foreach (string o in options)
                {
                    //drawbox
                    spriteBatch.Draw(buttonImage, new Rectangle((int)position.X, (int)(position.Y + textOffset.Y), (int)size.X, (int)size.Y), Color.White);
                    buttonTextColor = textMainColor;//set to main color
                    if (hoverOption == indexCount)//check if hovering
                        buttonTextColor = textHoverColor;//change to hover color
                    // Checked after hover, so the selected color wins when a row is both hovered
                    // and selected.
                    if (selectedOption == indexCount)//check if selected/choice
                        buttonTextColor = textSelectedColor;//change to choice color
                    //draw text option
                    if (font != null)
                        spriteBatch.DrawString(font, o, position + textOffset + padding, buttonTextColor);
                    //increase offset
                    textOffset.Y += size.Y + 1;
                    //increase count
                    indexCount++;
                }
            }
        }
    }
}
