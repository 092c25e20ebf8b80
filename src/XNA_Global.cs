/*
 * Shared input helpers, plus value types that bundle sprite and text draw parameters. XNA_Global
 * keeps current and previous mouse and keyboard states, a per-player Controller array, one
 * previous gamepad state and a master player index. Its hit-once checks report a press only when a
 * button is down now and was up in the previous state, which works only if the previous fields are
 * advanced once per frame. Controller wraps a GamePadState taken when it is constructed, and its
 * touch helpers write results into Global. Texture2DwithFormat and DrawString2DwithFormat hold
 * SpriteBatch parameters and can centre their position on the viewport and their origin on the
 * image or text.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Cops_N_Robbers
{
    #region public class Controller
    public class Controller
    {
        public GamePadState gamePadState;

        /// <summary>
        /// The state is captured once here, so newer input needs a new Controller.
        /// </summary>
        public Controller(PlayerIndex playerIndex)
        {
            gamePadState = GamePad.GetState(playerIndex);
        }

        public bool buttonHitOnce(Buttons checkButton)
        {
            // The comparison is always against the single shared XNA_Global.gpsPrev, whichever
            // player this controller belongs to.
            if (gamePadState.IsButtonDown(checkButton) && !XNA_Global.gpsPrev.IsButtonDown(checkButton))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true if any touch in this frame's collection has just been pressed.
        /// Global.touchLocation keeps the last such touch, and Global.touchCollection is
        /// overwritten. With no touch panel it returns false.
        /// </summary>
        public bool touchedOnce()
        {
            bool exitPause = false;

            // check if TouchPanel is activated
            if (TouchPanel.GetCapabilities().IsConnected)
            {
                Global.touchCollection = TouchPanel.GetState();

                foreach (TouchLocation tl in Global.touchCollection)
                {
                    if (tl.State == TouchLocationState.Pressed)
                    {
                        Global.touchLocation = tl;
                        exitPause = true;
                    }
                }
            }

            return exitPause;
        }

        public bool checkOptionsButtonTouched()
        {
            bool exitPause = false;

            // check if TouchPanel is activated
            if (TouchPanel.GetCapabilities().IsConnected)
            {
                Global.touchCollection = TouchPanel.GetState();

                foreach (TouchLocation tl in Global.touchCollection)
                {
                    // Only a touch that began this frame counts, so a held finger selects once.
                    if (tl.State != TouchLocationState.Pressed) continue;
                    Vector2 currLocation = tl.Position;

                    // Each hit box is the blue button's size centred on a menu location, with
                    // strict bounds and integer halving. For example, a width of 200 at X 640
                    // accepts only X from 541 to 739. If several pressed touches hit, the last one
                    // sets Global.selectedItem.
                    if ((currLocation.X > Global.menuLocationPlay.X - Global.blueButton.Width/2) && (currLocation.X < Global.menuLocationPlay.X + Global.blueButton.Width/2) && (currLocation.Y > Global.menuLocationPlay.Y - Global.blueButton.Height/2) && (currLocation.Y < Global.menuLocationPlay.Y + Global.blueButton.Height/2))
                    {
                        exitPause = true;
                        Global.selectedItem = 0;
                    }

                    if ((currLocation.X > Global.menuLocationOptions.X - Global.blueButton.Width/2) && (currLocation.X < Global.menuLocationOptions.X + Global.blueButton.Width/2) && (currLocation.Y > Global.menuLocationOptions.Y - Global.blueButton.Height/2) && (currLocation.Y < Global.menuLocationOptions.Y + Global.blueButton.Height/2))
                    {
                        exitPause = true;
                        Global.selectedItem = 2;
                    }

                    if ((currLocation.X > Global.menuLocationExit.X - Global.blueButton.Width/2) && (currLocation.X < Global.menuLocationExit.X + Global.blueButton.Width/2) && (currLocation.Y > Global.menuLocationExit.Y - Global.blueButton.Height/2) && (currLocation.Y < Global.menuLocationExit.Y + Global.blueButton.Height/2))
                    {
                        exitPause = true;
                        Global.selectedItem = 6;
                    }
                }
            }

            return exitPause;
        }

        /// <summary>
        /// Runs only when a touch panel is connected. It reads player one's Back button directly,
        /// without gpsPrev, so it stays true for as long as the button is held.
        /// </summary>
        public bool isBackButtonPressed()
        {
            bool isPressed = false;

            // check if TouchPanel is activated
            if (TouchPanel.GetCapabilities().IsConnected)
            {
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    isPressed = true;
                    Global.selectedItem = 6;
                }
            }

            return isPressed;
        }
    }
    #endregion

    public static class XNA_Global
    {
        public static MouseState ms, msPrev;
        public static KeyboardState kbs, kbsPrev;

        /// <summary>
        /// PauseScreen indexes this array with masterIndex and reads gamePadState from it.
        /// </summary>
        public static Controller[] controllers;

        /// <summary>
        /// One previous state shared by all controllers. Code that skips a frame of input copies
        /// the current state into it.
        /// </summary>
        public static GamePadState gpsPrev;

        public static PlayerIndex masterIndex;
        public static int activeControllerNum;

        /// <summary>
        /// True only on the frame the left button goes down, given ms and msPrev from consecutive
        /// frames.
        /// </summary>
        public static bool mouseLeftButtonHitOnce()
        {
            bool buttonHitOnce = false;

            buttonHitOnce = ms.LeftButton == ButtonState.Pressed && !(msPrev.LeftButton == ButtonState.Pressed);

            return buttonHitOnce;
        }

        public static bool mouseRightButtonHitOnce()
        {
            bool buttonHitOnce = false;

            buttonHitOnce = (ms.RightButton == ButtonState.Pressed && !(msPrev.RightButton == ButtonState.Pressed));

            return buttonHitOnce;
        }

        public static bool keyHitOnce(Keys checkKey)
        {
            if (kbs.IsKeyDown(checkKey) && !kbsPrev.IsKeyDown(checkKey))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the first connected pad in order One to Four, or -1 if none is connected.
        /// </summary>
        public static int activeController()
        {
            if (GamePad.GetState(PlayerIndex.One).IsConnected)
                return (int)PlayerIndex.One;
            else if (GamePad.GetState(PlayerIndex.Two).IsConnected)
                return (int)PlayerIndex.Two;
            else if (GamePad.GetState(PlayerIndex.Three).IsConnected)
                return (int)PlayerIndex.Three;
            else if (GamePad.GetState(PlayerIndex.Four).IsConnected)
                return (int)PlayerIndex.Four;
            else
                return -1;
        }

        /// <summary>
        /// The int is cast to PlayerIndex unchecked. PauseScreen passes 0 to 3.
        /// </summary>
        public static bool isControllerActive(int playerIndex)
        {
            if (GamePad.GetState((PlayerIndex)playerIndex).IsConnected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    #region public struct Texture2DwithFormat
    /// <summary>
    /// A value type, so assigning or returning it copies every field. Changes to a copy do not
    /// reach the original.
    /// </summary>
    public struct Texture2DwithFormat
    {
        GraphicsDeviceManager graphics;

        public Rectangle displayArea;
        public Rectangle sourceRectangle;

        private Texture2D img;
        public Texture2D image
        {
            get { return img; }
            // Replacing the image resets both rectangles to the full size of the new image.
            set { img = value; displayArea = new Rectangle(0, 0, img.Width, img.Height); sourceRectangle = new Rectangle(0, 0, img.Width, img.Height); }
        }

        public Vector2 position;
        public Color color;
        public float rotation;
        public Vector2 origin;

        public float scaleF;
        public Vector2 scaleV;

        public SpriteEffects spriteEffects;
        public float layerdepth;

            public bool active;

        public Texture2DwithFormat(GraphicsDeviceManager gdm, bool currActive)
        {
            graphics = gdm;
            // Allocates a 128x128 placeholder so that image is not null right after construction.
            img = new Texture2D(graphics.GraphicsDevice, 128, 128);
            displayArea = new Rectangle(0, 0, img.Width, img.Height);
            sourceRectangle = new Rectangle(0, 0, img.Width, img.Height);
            position = Vector2.Zero;
            color = Color.White;
            rotation = 0f;
            origin = Vector2.Zero;
            scaleF = 1f;
            scaleV = Vector2.One;
            spriteEffects = SpriteEffects.None;
            layerdepth = 0f;
            active = currActive;
        }

        public Vector2 CenterScreen()
        {
            // Reads the device's current viewport, so the result depends on which render target is
            // bound when it is called.
            return new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);
        }

        public void setPositionToCenterScreen()
        {
            position = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);
        }

        public Vector2 CenterImage()
        {
            return new Vector2(img.Width / 2f, img.Height / 2f);
        }

        public void setOriginToCenterImage()
        {
            origin = new Vector2(img.Width / 2f, img.Height / 2f);
        }
    }
 
    #endregion

    #region public struct DrawString2DwithFormat
    public struct DrawString2DwithFormat
    {
        GraphicsDeviceManager graphics;

        public SpriteFont font;

        private string _text;

        public Vector2 position;
        public Color color;
        public float rotation;
        public Vector2 origin;

        public float scaleF;
        public Vector2 scaleV;

        public SpriteEffects spriteEffects;
        public float layerdepth;

        public Vector2 size;


        public bool active;

        public string text
        { 
            get
            {
                return _text;
            }

            set
            { 
                _text = value; 
                // The size is measured again on every assignment, so font must be set before text
                // is assigned.
                size = font.MeasureString(_text);
            }
        }

        public DrawString2DwithFormat(GraphicsDeviceManager gdm, SpriteFont newfont, bool currActive)
        {
            graphics = gdm;
            font = newfont;
            _text = "";
            position = Vector2.Zero;
            color = Color.White;
            rotation = 0f;
            origin = Vector2.Zero;
            scaleF = 1f;
            scaleV = Vector2.One;
            spriteEffects = SpriteEffects.None;
            layerdepth = 0f;

            size = font.MeasureString(_text);

            active = currActive;
        }

        public Vector2 CenterScreen()
        {
            return new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);
        }

        public void setPositionToCenterScreen()
        {
            position = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);
        }

        /// <summary>
        /// Half of the unscaled measured size. A scaled draw centres correctly because SpriteBatch
        /// applies the origin before scaling.
        /// </summary>
        public Vector2 CenterText()
        {
            Vector2 origin = font.MeasureString(_text);
            origin /= 2;
            return origin;
        }

        public void setOriginToCenterText()
        {
            // The local variable hides the field of the same name, hence the assignment through
            // this.origin.
            Vector2 origin = font.MeasureString(_text);
            origin /= 2;
            this.origin = origin;
        }
    }
    #endregion
}
