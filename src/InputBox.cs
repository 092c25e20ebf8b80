using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Text entry box that grows to fit its text. Typing reaches the reader only while the mouse is
    /// over the box.
    /// </summary>
    public class InputBox : XNA_UI
    {
        //object that handles the accumulation of text based on how task performs (typing, backspace, etc)
        private GraphicsDevice graphDev;
        private SpriteBatch spriteBatch;
        private SpriteFont font;//dedicated font object
        private MouseState mouseState;//the state of the mouse
        private MouseState prev_mouseState;//the previous state of the mouse
        private KeyboardState keyboardState;//the state of the keyboard
        private KeyboardState prev_keyboardState;//the previous state of the keyboard
        private string message;//drawing purposes
        public XNA_ReadLine readLine;//reads in the text
        private int maxStringLength;//stop user from typing more than can fit
        public int MaxStringLength
        {
            get { return maxStringLength; }
            set 
            {
                maxStringLength = value;
                // Keeps the reader's limit in step with this box, so typing stops at the same
                // length the box reports.
                readLine.maxStringLength = maxStringLength;
            }
        }
        public bool AllowAlphaLower { set { readLine.allowAlphaLower = value; } }
        public bool AllowAlphaUpper { set { readLine.allowAlphaUpper = value; } }
        public bool AllowNumeric { set { readLine.allowNumeric = value; } }
        public bool AllowSpecialChars { set { readLine.allowSpecialChars = value; } }
        public bool AllowWhiteSpace { set { readLine.allowWhiteSpace = value; } }
        /// <summary>
        /// Comes straight from the reader, which is updated only while the box is hovered.
        /// </summary>
        public bool HitEnter { get { return readLine.HitEnter; } }//true if finished and submit

        public Texture2D backgroundImage;//manipulate colors to draw rectangle
        public Color textColor;//the color of text
        public Vector2 position;//top left corner of rectangle
        public Vector2 textArea;//override padding if text smaller than this
        private Vector2 size;//read only 
        private Vector2 padding;//space between box and text

        private bool mouseOver;//true if mouse hovering input box

        public string Message//final product
        {
            get { return readLine.InputLine; }
            set { readLine.InputLine = value; }
        }

        public string UI_Value //final product
        {
            // This is the line shown while the box is not hovered, so it is the value the rest of
            // the UI reads.
            get { return readLine.Prev_inputLine; }
            set { readLine.Prev_inputLine = value; }
        }

        public Vector2 Size//read only
        {
            get { return size; }
        }

        public Vector2 Padding//set only
        {
            set { padding = value; } 
        }

        public bool MouseOver//read only
        {
            get { return mouseOver; }
        }

        public InputBox(GraphicsDeviceManager gdm, SpriteBatch sb, SpriteFont newfont)
        {
            graphDev = gdm.GraphicsDevice;//set GraphicsDevice
            spriteBatch = sb;//set SpriteBatch
            font = newfont;//set SpriteFont
            readLine = new XNA_ReadLine(spriteBatch, font);//create actual readline
            position = Vector2.Zero;//initialize position
            // A one-pixel texture is enough because Draw stretches it to the current size, so a
            // size change never needs a new texture.
            size = new Vector2(1.0f, 1.0f);//initialize size
            textColor = Color.Black;//set text color to black

            //create an image of this box
            backgroundImage = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d
            Color[] data = new Color[backgroundImage.Width * backgroundImage.Height];//create as many colors as needed to fill the area of the texture2d
            for (int i = 0; i < data.Length; ++i)//iterate through this color array
                data[i] = new Color(255, 255, 255, 255);//set every color to be white
            backgroundImage.SetData(data);//send the texturedata to change the texture2d and "draw" the texture2d

            message = " ";
            mouseOver = false;
            prev_mouseState = Mouse.GetState();
        }

        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;
            keyboardState = XNA_Global.kbs;

            mouseOver = false;
            Rectangle rect = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
            if (rect.Contains(mousePos))//check if rect contains mousePos
                mouseOver = true;

            // Moving the mouse off the box stops input, and the display falls back to the previous
            // line.
            if (mouseOver)
            {
                readLine.Update(gameTime, mousePos);
                // The spaces pad the text inside the box. The underscore acts as a cursor after
                // any pending character.
                message = " " + readLine.InputLine + readLine.InputCharTemp + "_ ";
            }
            else
                message = " " + readLine.Prev_inputLine + " ";

            //size updates from string
            Vector2 msgsize = Vector2.Zero;
            if (font != null)
                msgsize = font.MeasureString(message);
            // textArea is a minimum. For example, text 40 wide with textArea.X 100 and padding 5
            // gives a width of 100 + 10 = 110.
            if (textArea.X > msgsize.X)
                msgsize.X = textArea.X;
            if (textArea.Y > msgsize.Y)
                msgsize.Y = textArea.Y;

            //resize rectangle if text is larger than rectangle
            size = msgsize + (padding * 2);
            //set toggled to previous keyboard state
            prev_keyboardState = keyboardState;
        }

        public void Reset()
        {
            readLine.Reset();
        }

        public string Output()//in case we need to return the string sitting in XNA_Readline
        {            
            return readLine.Output();
        }

        /// <summary>
        /// Size comes from the last Update, so Update must run before Draw to fit the current text.
        /// </summary>
        public void Draw()
        {
            //draw box rect
            spriteBatch.Draw(backgroundImage, new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y), Color.White);
            //draw string
            if (font != null)
                spriteBatch.DrawString(font, message, position+padding, textColor, 0.0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0.0f);
        }

    }
}
