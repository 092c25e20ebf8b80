using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Like RegularButton, but the images and text are centered on position, and size is the larger
    /// of the images and the text.
    /// </summary>
    public class RegularButton2 : XNA_UI
    {
        private GraphicsDevice graphDev;
        private SpriteBatch spriteBatch;
        private MouseState mouseState;//the state of the mouse
        private MouseState prev_mouseState;//the previous state of the mouse

        //body
        public Vector2 position;//top left of rectangle
        public Vector2 size;//read only

        //state
        private Texture2DwithFormat activePic;
        public Texture2DwithFormat selectedPic;//colored rectangle (for demo) ~ will look nicer with art assets
        public Texture2DwithFormat unselectedPic;//colored rectangle (for demo) ~ will look nicer with art assets
        public DrawString2DwithFormat buttonText;//the button here

        private bool mouseOver;//true if mouse hovering button

        //logic
        public bool UI_Value;//true for pressed false for not pressed
        public float duration;//how long button is pressed
        private float currTimer;//accumulate the time the button is pressed

        //properties
        public bool MouseOver //read only
        {
            get { return mouseOver; }
        }

        //constructor
        public RegularButton2(GraphicsDeviceManager gdm, SpriteBatch sb, SpriteFont newfont)
        {
            graphDev = gdm.GraphicsDevice;
            spriteBatch = sb;

            prev_mouseState = Mouse.GetState();

            //new 5-11-15
            //create texture objects
            //since we will constantly measure and update these images they all need to be centered
            activePic = new Texture2DwithFormat(gdm, true);
            selectedPic = new Texture2DwithFormat(gdm, true);
            unselectedPic = new Texture2DwithFormat(gdm, true);
            buttonText = new DrawString2DwithFormat(gdm, newfont, true);


            //init position and size
            position = Vector2.Zero;
            size = new Vector2(10, 10);

            //create bland rectangles
            selectedPic.image = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d
            unselectedPic.image = new Texture2D(graphDev, (int)size.X, (int)size.Y);//create new texture2d

            //solid colored rectangles (white) (blue)
            Color[] data = new Color[selectedPic.image.Width * selectedPic.image.Height];//create as many colors as needed to fill the area of the texture2d
            Color[] data2 = new Color[selectedPic.image.Width * selectedPic.image.Height];//create as many colors as needed to fill the area of the texture2d
            for (int i = 0; i < data.Length; ++i)
            {//iterate through this color array
                data[i] = new Color(255, 255, 255, 255);//set every color to be white
                data2[i] = new Color(0, 0, 255, 255);//set every color to be blue
            }
            //draw
            selectedPic.image.SetData(data);//send the texturedata to change the texture2d and "draw" the texture2d
            unselectedPic.image.SetData(data2);//send the texturedata to change the texture2d and "draw" the texture2d
            //set the default state, set this last
            activePic = unselectedPic;

            //new 5-11-15
            buttonText.font = newfont;
            buttonText.text = "";
            buttonText.color = Color.Black;//Black so we can see something


            //set to default state
            UI_Value = false;
            duration = 250;//how long button will be pressed on success
            currTimer = 0.0f;
        }

        /// <summary>
        /// new 5-11-15 adjust size of button by largest pic/text 
        /// </summary>
        public void AdjustSize()
        {
            // Takes the larger scaled image on each axis. Images 10x10 at scale 2 with text 50x12
            // at scale 1 give 50x20.
            size.X = MathHelper.Max(selectedPic.image.Width * selectedPic.scaleV.X, unselectedPic.image.Width * unselectedPic.scaleV.X);
            size.Y = MathHelper.Max(selectedPic.image.Height * selectedPic.scaleV.Y, unselectedPic.image.Height * unselectedPic.scaleV.Y);
            //test only if text has meaning/exists 
            if(buttonText.font != null && buttonText.text != "")
            {
                size.X = MathHelper.Max(size.X, buttonText.size.X * buttonText.scaleV.X);
                size.Y = MathHelper.Max(size.Y, buttonText.size.Y * buttonText.scaleV.Y);
            }
        }

        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;
            mouseOver = false;

            //new 5-11-15 ~ set origins to center
            selectedPic.setOriginToCenterImage();
            unselectedPic.setOriginToCenterImage();
            buttonText.setOriginToCenterText();
            //set positions all together ~ set through property, but just set here for assingment once button is chosen
            selectedPic.position = position;
            unselectedPic.position = position;
            buttonText.position = position;
            //automatic image size as priority and default text size as second as of now ~ choice of user to see use size property
            this.AdjustSize();

            //setup logic for rectangle column
            Rectangle buttonRect = new Rectangle((int)(position.X - size.X/2.0f), (int)(position.Y - size.Y/2.0f), (int)(size.X+1), (int)(size.Y+1));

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
                activePic = selectedPic;
            else//if unchecked
                activePic = unselectedPic;

            //if this button;s state is on, timer will accumulate, otherwise -> convert this state to false when time frame for button is finished 
            if (UI_Value)
            {
                // Elapsed time in milliseconds, compared against duration.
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
        /// The image and the text share position and centered origins, so the text sits over the
        /// image center.
        /// </summary>
        public void Draw()
        {
            //draw the rectangle on screen
            spriteBatch.Draw(activePic.image, activePic.position, activePic.sourceRectangle, activePic.color, activePic.rotation, activePic.origin, activePic.scaleV, activePic.spriteEffects, activePic.layerdepth);

            //draw buttonText/message at the same spot as the center of the image

            //draw if there exists a string
            if (buttonText.font != null)
                spriteBatch.DrawString(
                    buttonText.font,
                    buttonText.text,
                    buttonText.position,
                    buttonText.color,
                    buttonText.rotation,
                    buttonText.origin,
                    buttonText.scaleV,
                    buttonText.spriteEffects,
                    buttonText.layerdepth);
        }
    }
}
