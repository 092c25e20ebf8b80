using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Toggle control with two images, drawn centered on position rather than from its top-left
    /// corner.
    /// </summary>
    public class CheckBox : XNA_UI
    {
        private GraphicsDevice graphDev;
        private SpriteBatch spriteBatch;
        private MouseState mouseState;//the state of the mouse
        private MouseState prev_mouseState;//the previous state of the mouse

        public bool UI_Value;//state of chechbox
        public Vector2 position;
        /// <summary>
        /// Follows whichever image or scale setter ran last, so it may describe only one of the two
        /// states.
        /// </summary>
        private Vector2 size;//read only ~ derived from either selected or unselected image

        private bool mouseOver;

        private Texture2D selectedImage;//selected state
        private Texture2D unselectedImage;//unselected state

        private Texture2D activeImage;//the active image based on the state
        private Vector2 activeImageScale;//active image scale

        //properties
        public Vector2 Size { get { return size; } }

        public bool MouseOver { get { return mouseOver; } } 

        public Texture2D SelectedImage {
            set
            {
                selectedImage = value;
                // Uses selectedImageScale, which starts at one because field initializers run
                // before the constructor.
                size.X = selectedImage.Width * selectedImageScale.X;
                size.Y = selectedImage.Height * selectedImageScale.Y;
            } 
        }

        public Vector2 SelectedImageScale { 
            set
            {
                selectedImageScale = value;
                size.X = selectedImage.Width * selectedImageScale.X;
                size.Y = selectedImage.Height * selectedImageScale.Y; 
            } 
        }

        public Texture2D UnselectedImage { 
            set
            {
                unselectedImage = value;
                size.X = unselectedImage.Width * unselectedImageScale.X;
                size.Y = unselectedImage.Height * unselectedImageScale.Y;
            } 
        }

        public Vector2 UnselectedImageScale
        {
            set
            {
                unselectedImageScale = value;
                size.X = unselectedImage.Width * unselectedImageScale.X;
                size.Y = unselectedImage.Height * unselectedImageScale.Y;
            }
        }

        private Vector2 selectedImageScale = Vector2.One;//selected image scale
        private Vector2 unselectedImageScale = Vector2.One;//unselected image scale

        public CheckBox(GraphicsDeviceManager gdm, SpriteBatch sb)
        {
            graphDev = gdm.GraphicsDevice;//set GraphicsDevice
            spriteBatch = sb;//set SpriteBatch
            position = Vector2.Zero;//initial placement is top left of window
            // These are 20x20 placeholder images: white for checked and blue for unchecked.
            size = new Vector2(20, 20);//no real size since no text or initial img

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

            //set activeImage to default state
            activeImage = unselectedImage;
            // Vector2 is a struct, so this copies the scale. Later scale changes show up only
            // after the next Update.
            activeImageScale = unselectedImageScale;

            //set state to default
            UI_Value = false;
        }

        //functions

        /// <summary>
        ///when pressed with mouse on it toggle true and false
        /// </summary>
        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;
            Rectangle uiSpriteDim;
            if (UI_Value)
            {   //represents the target image as selected image
                // The hit area is centered on position to match Draw's centered origin. A 20x20
                // image at scale 1 placed at (100,100) covers 90 to 110 on each axis.
                uiSpriteDim = new Rectangle(
                    (int)(position.X - (selectedImage.Width * selectedImageScale.X) / 2),
                    (int)(position.Y - (selectedImage.Height * selectedImageScale.Y) / 2),
                    (int)(selectedImage.Width * selectedImageScale.X),
                    (int)(selectedImage.Height * selectedImageScale.Y));
            }
            else
            {   //represents the target image as unselected image
                uiSpriteDim = new Rectangle(
                    (int)(position.X - (unselectedImage.Width * unselectedImageScale.X) / 2),
                    (int)(position.Y - (unselectedImage.Height * unselectedImageScale.Y) / 2),
                    (int)(unselectedImage.Width * unselectedImageScale.X),
                    (int)(unselectedImage.Height * unselectedImageScale.Y));
            }

            //true if mouse hovering over the image
            if (uiSpriteDim.Contains(mousePos))
                mouseOver = true;
            else
                mouseOver = false;

            //toggle between false and true if clicked and mouse position over image
            if (mouseOver == true && mouseState.LeftButton == ButtonState.Pressed && prev_mouseState.LeftButton != ButtonState.Pressed)
                UI_Value = !UI_Value;

            //select between images for drawing
            if (UI_Value)//if checked
            {
                // The image is chosen after the toggle, so the new state is drawn on the same
                // frame as the click.
                activeImage = selectedImage;
                activeImageScale = selectedImageScale;
            }
            else//if unchecked
            {
                activeImage = unselectedImage;
                activeImageScale = unselectedImageScale;
            }



            // Stored last so that only a fresh press toggles. Holding the button flips the value
            // just once.
            prev_mouseState = mouseState;//toggle last mouse's state
        }



        /// <summary>
        ///draw this button UI to screen
        /// </summary>
        public void Draw()
        {
            //spcecial purpose of draw will use scall, rotation, layer, etc
            spriteBatch.Draw(
                activeImage,//select one of two images
                position,//base position where we start drawing down and to the right
                null,
                Color.White,//just white
                0.0f,//no rotation
                new Vector2(activeImage.Width/2.0f, activeImage.Height/2.0f),//use center of image for base of origin
                activeImageScale,//scale the image 
                SpriteEffects.None, 0);
        }

    }
}
