using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using EasyStorage;

namespace Cops_N_Robbers
{
    interface XNA_UI
    {
        void Update(GameTime gameTime, Point mousePos);
        void Draw();
    }

    /// <summary>
    /// Horizontal or vertical slider whose value in 0..1 comes from where the selector sits between
    /// the bar's two ends. Position is the centre of the bar, the selector and the hit box. Each
    /// Update reads the shared mouse state from XNA_Global.ms and ignores the mousePos argument. A
    /// left-button press anywhere in the hit box snaps the selector to the cursor and recomputes
    /// the value. Draw must run inside the caller's SpriteBatch Begin/End.
    /// </summary>
    public class SliderBar: XNA_UI
    {
        GraphicsDevice graphDev;
        SpriteBatch spriteBatch;
        
        MouseState mouseState;
        MouseState prev_mouseState;
                
        Vector2 position;
        /// <summary>
        /// Copying the new centre into selectorPos keeps the selector's cross axis on the bar;
        /// SetSelectorPos then rebuilds the coordinate along the bar from sliderValue.
        /// </summary>
        public Vector2 Position { get { return position; } set { position = value; selectorPos = value; SetSelectorPos(); } }
        Vector2 size;
        public Vector2 Size { get { return size; } }
        Vector2 selectorPos;

        Texture2D barBackgroundImageH;
        /// <summary>
        /// Assigning either bar texture also switches orientation, so whichever of these two
        /// setters ran last decides the axis, unless VerticalBar is set afterwards.
        /// </summary>
        public Texture2D BarBackgroundImageH { set { barBackgroundImageH = value; verticalBar = false; SetSize(); } }
        Texture2D barBackgroundImageV;
        public Texture2D BarBackgroundImageV { set { barBackgroundImageV = value; verticalBar = true; SetSize(); } }        
        Texture2D selectedImage;
        public Texture2D SelectedImage { set { selectedImage = value; SetSize(); } }
        Texture2D unselectedImage;
        public Texture2D UnselectedImage { set { unselectedImage = value; SetSize(); } }

        Vector2 barBackgroundScaleH = Vector2.One;
        public Vector2 BarBackgroundScaleH { set { barBackgroundScaleH = value; SetSize(); } }
        Vector2 barBackgroundScaleV = Vector2.One;
        public Vector2 BarBackgroundScaleV { set { barBackgroundScaleV = value; SetSize(); } }
        Vector2 selectedScale = Vector2.One;
        public Vector2 SelectedScale { set { selectedScale = value; SetSize(); } }
        Vector2 unselectedScale = Vector2.One;
        public Vector2 UnselectedScale { set { unselectedScale = value; SetSize(); } }
        Vector2 activeSelectorScale = Vector2.One;
        Vector2 activeBarScale = Vector2.One;
        
        Texture2D activeSelectorImage;
        Texture2D activeBarImage;

        /// <summary>
        /// The largest selector image and largest selector scale, taken per axis in SetSelectorPos;
        /// their product is the length the selector takes up at each end of the bar.
        /// </summary>
        Vector2 combinedSize;
        Vector2 combinedScale;

        bool verticalBar;
        public bool VerticalBar { set { verticalBar = value; SetSize(); } }
        /// <summary>
        /// When set, UI_Value reports and accepts 1 - sliderValue, while sliderValue itself always
        /// keeps the raw position along the bar.
        /// </summary>
        public bool invertValue;
        public float UI_Value {
            get
            {
                if (invertValue) return 1f - sliderValue;
                else return sliderValue;
            } 
            // The input is clamped first and then flipped. Example: with invertValue set,
            // assigning 0.2 stores sliderValue 0.8, and the getter returns 0.2 again.
            set 
            { 
                sliderValue = MathHelper.Clamp(value, 0f, 1f);
                if (invertValue) sliderValue = 1f - sliderValue;
                SetSelectorPos();
            }
        }
        float sliderValue;

        bool mouseOver;
        public bool MouseOver { get { return mouseOver; } }

        /// <summary>
        /// When false, presses no longer move the selector, but MouseOver is still updated.
        /// </summary>
        public bool interactive;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gdm">Graphics Device Manager</param>
        /// <param name="sb">SpriteBatch</param>
        public SliderBar(GraphicsDeviceManager gdm, SpriteBatch sb)
        {
            graphDev = gdm.GraphicsDevice;
            spriteBatch = sb;

            prev_mouseState = Mouse.GetState();            

            position = Vector2.Zero;
            selectorPos = Vector2.Zero;
            size = new Vector2(20f, 20f);
            
            // Builds placeholder textures so the slider can be drawn before real art is assigned:
            // 20x20 selectors (white selected, blue unselected) and a black bar of 200x20 or
            // 20x200. One loop fills both selector arrays, and another fills both bar arrays,
            // because each pair has the same pixel count.
            selectedImage = new Texture2D(graphDev, (int)size.X, (int)size.Y);
            unselectedImage = new Texture2D(graphDev, (int)size.X, (int)size.Y);
            barBackgroundImageH = new Texture2D(graphDev, (int)(size.X * 10f), (int)size.Y);
            barBackgroundImageV = new Texture2D(graphDev, (int)size.X, (int)(size.Y * 10f));

            Color[] colorDataSelected = new Color[selectedImage.Width * selectedImage.Height];
            Color[] colorDataUnSelected = new Color[unselectedImage.Width * unselectedImage.Height];
            Color[] colorDataHorizontal = new Color[barBackgroundImageH.Width * barBackgroundImageH.Height];
            Color[] colorDataVertical = new Color[barBackgroundImageV.Width * barBackgroundImageV.Height];
            for (int i = 0; i < colorDataSelected.Length; i++) { colorDataSelected[i] = new Color(255, 255, 255, 255); colorDataUnSelected[i] = new Color(0, 0, 255, 255); }
            for (int i = 0; i < colorDataHorizontal.Length; i++) { colorDataHorizontal[i] = new Color(0, 0, 0, 255); colorDataVertical[i] = new Color(0, 0, 0, 255); }            
            selectedImage.SetData(colorDataSelected);
            unselectedImage.SetData(colorDataUnSelected);
            barBackgroundImageH.SetData(colorDataHorizontal);
            barBackgroundImageV.SetData(colorDataVertical);
                                    
            activeSelectorImage = unselectedImage;

            verticalBar = false;
            sliderValue = 0.5f;
            invertValue = false;
            interactive = true;
            SetSelectorPos();
            activeBarImage = barBackgroundImageH;
            activeBarScale = Vector2.One;

            SetSize();
        }

        /// <summary>
        /// Sets the size of the UI element by comparing the bounds of all components
        /// </summary>
        private void SetSize()
        {
            // Size becomes the largest scaled width and height among the current orientation's bar
            // and both selector images. Update uses it as the mouse hit box, so a selector larger
            // than the bar widens the clickable area.
            size = Vector2.Zero;

            if (verticalBar)
            {
                if (barBackgroundImageV.Width * barBackgroundScaleV.X > size.X) size.X = barBackgroundImageV.Width * barBackgroundScaleV.X;
                if (barBackgroundImageV.Height * barBackgroundScaleV.Y > size.Y) size.Y = barBackgroundImageV.Height * barBackgroundScaleV.Y;
            }
            else
            {
                if (barBackgroundImageH.Width * barBackgroundScaleH.X > size.X) size.X = barBackgroundImageH.Width * barBackgroundScaleH.X;
                if (barBackgroundImageH.Height * barBackgroundScaleH.Y > size.Y) size.Y = barBackgroundImageH.Height * barBackgroundScaleH.Y;
            }

            if (selectedImage.Width * selectedScale.X > size.X) size.X = selectedImage.Width * selectedScale.X;
            if (selectedImage.Height * selectedScale.Y > size.Y) size.Y = selectedImage.Height * selectedScale.Y;

            if (unselectedImage.Width * unselectedScale.X > size.X) size.X = unselectedImage.Width * unselectedScale.X;
            if (unselectedImage.Height * unselectedScale.Y > size.Y) size.Y = unselectedImage.Height * unselectedScale.Y;
        }

        /// <summary>
        /// Sets the position of the selector image (which balances collision)
        /// </summary>
        private void SetSelectorPos()
        {
            // Starting from One means an axis left untouched below keeps 1, but every axis is set
            // by one branch or the other.
            combinedSize = Vector2.One;
            if (selectedImage.Width > unselectedImage.Width) combinedSize.X = selectedImage.Width;
            else combinedSize.X = unselectedImage.Width;
            if (selectedImage.Height > unselectedImage.Height) combinedSize.Y = selectedImage.Height;
            else combinedSize.Y = unselectedImage.Height;

            combinedScale = Vector2.One;
            if (selectedScale.X > unselectedScale.X) combinedScale.X = selectedScale.X;
            else combinedScale.X = unselectedScale.X;
            if (selectedScale.Y > unselectedScale.Y) combinedScale.Y = selectedScale.Y;
            else combinedScale.Y = unselectedScale.Y;

            float rangeLength;
            if (verticalBar)
            {
                // This simplifies to scaled bar length minus combinedSize times combinedScale.
                // That is the distance the selector centre can travel with the selector kept fully
                // on the bar.
                rangeLength = (position.Y + (barBackgroundImageV.Height / 2f * barBackgroundScaleV.Y - ((combinedSize.Y / 2f) * combinedScale.Y))) - (position.Y - (barBackgroundImageV.Height / 2f * barBackgroundScaleV.Y) + ((combinedSize.Y / 2f) * combinedScale.Y));
                // Example with the default 200-long bar and 20-long selectors: rangeLength is 180,
                // so sliderValue 0.5 puts the selector at position, 0 at position - 90 and 1 at
                // position + 90; the clamp keeps it within that same span.
                selectorPos.Y = position.Y + rangeLength * sliderValue - rangeLength / 2f;
                selectorPos.Y = MathHelper.Clamp(selectorPos.Y, position.Y - (barBackgroundImageV.Height / 2f) * barBackgroundScaleV.Y + ((combinedSize.Y / 2f) * combinedScale.Y), position.Y + (barBackgroundImageV.Height / 2f) * barBackgroundScaleV.Y - ((combinedSize.Y / 2f) * combinedScale.Y));
            }
            else
            {
                // Same computation as the vertical branch, but along X; only one coordinate of
                // selectorPos is rewritten, so the other keeps whatever the Position setter gave
                // it.
                rangeLength = (position.X + (barBackgroundImageH.Width / 2f * barBackgroundScaleH.X - ((combinedSize.X / 2f) * combinedScale.X))) - (position.X - (barBackgroundImageH.Width / 2f * barBackgroundScaleH.X) + ((combinedSize.X / 2f) * combinedScale.X));
                selectorPos.X = position.X + rangeLength * sliderValue - rangeLength / 2f;
                selectorPos.X = MathHelper.Clamp(selectorPos.X, position.X - (barBackgroundImageH.Width / 2f) * barBackgroundScaleH.X + ((combinedSize.X / 2f) * combinedScale.X), position.X + (barBackgroundImageH.Width / 2f) * barBackgroundScaleH.X - ((combinedSize.X / 2f) * combinedScale.X));
            }
        }

        /// <summary>
        /// Logic
        /// </summary>
        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;            

            // Both are recomputed every frame, so texture, scale or orientation changes made
            // through fields take effect without an explicit call. Rebuilding the selector from
            // sliderValue also keeps it in step with values set through UI_Value.
            SetSize();
            SetSelectorPos();

            bool changeAppearance = false;
            mouseOver = false;

            // The hit box is centred on position because the bar is drawn with its origin at the
            // texture centre.
            Rectangle mouseHitBox = new Rectangle((int)(position.X - size.X / 2), (int)(position.Y - size.Y / 2), (int)size.X, (int)size.Y);
            if (mouseHitBox.Contains(mouseState.X, mouseState.Y)) mouseOver = true;

            float rangeLength, currentPointOnRange;
            if (verticalBar)
            {
                // The test is on the button being held, not on a new click, so the value keeps
                // following the cursor every frame while it is pressed over the slider. Leaving
                // the hit box while holding stops the drag.
                if (mouseOver && mouseState.LeftButton == ButtonState.Pressed && interactive)
                {
                    selectorPos.Y = mouseState.Y;
                    selectorPos.Y = MathHelper.Clamp(selectorPos.Y, position.Y - (barBackgroundImageV.Height / 2f) * barBackgroundScaleV.Y + ((combinedSize.Y / 2f) * combinedScale.Y), position.Y + (barBackgroundImageV.Height / 2f) * barBackgroundScaleV.Y - ((combinedSize.Y / 2f) * combinedScale.Y));
                    rangeLength = (position.Y + (barBackgroundImageV.Height / 2f * barBackgroundScaleV.Y - ((combinedSize.Y / 2f) * combinedScale.Y))) - (position.Y - (barBackgroundImageV.Height / 2f * barBackgroundScaleV.Y) + ((combinedSize.Y / 2f) * combinedScale.Y));
                    currentPointOnRange = selectorPos.Y - (position.Y - (barBackgroundImageV.Height / 2f * barBackgroundScaleV.Y) + ((combinedSize.Y / 2f) * combinedScale.Y));
                    // The selector's offset from the low end divided by the travel length gives
                    // the value; this needs a positive rangeLength, meaning the bar must be longer
                    // than the scaled selector. On a vertical bar, lower on screen means a larger
                    // value.
                    sliderValue = currentPointOnRange / rangeLength;
                    changeAppearance = true;
                }

                activeBarImage = barBackgroundImageV;
                activeBarScale = barBackgroundScaleV;
            }
            else
            {
                if (mouseOver && mouseState.LeftButton == ButtonState.Pressed && interactive)
                {
                    selectorPos.X = mouseState.X;
                    selectorPos.X = MathHelper.Clamp(selectorPos.X, position.X - (barBackgroundImageH.Width / 2f) * barBackgroundScaleH.X + ((combinedSize.X / 2f) * combinedScale.X), position.X + (barBackgroundImageH.Width / 2f) * barBackgroundScaleH.X - ((combinedSize.X / 2f) * combinedScale.X));
                    rangeLength = (position.X + (barBackgroundImageH.Width / 2f * barBackgroundScaleH.X - ((combinedSize.X / 2f) * combinedScale.X))) - (position.X - (barBackgroundImageH.Width / 2f * barBackgroundScaleH.X) + ((combinedSize.X / 2f) * combinedScale.X));
                    currentPointOnRange = selectorPos.X - (position.X - (barBackgroundImageH.Width / 2f * barBackgroundScaleH.X) + ((combinedSize.X / 2f) * combinedScale.X));                    
                    // Example: position.X 400, default textures, mouse at 355; the clamp range is
                    // 310..490, so currentPointOnRange is 45 and the value is 45 / 180 = 0.25.
                    sliderValue = currentPointOnRange / rangeLength;
                    changeAppearance = true;
                }

                activeBarImage = barBackgroundImageH;
                activeBarScale = barBackgroundScaleH;
            }

            // Keeps the raw value in range, whichever branch ran.
            sliderValue = MathHelper.Clamp(sliderValue, 0, 1);
            
            // The selected image and scale show only in frames where the slider is being dragged.
            if (changeAppearance)
            {
                activeSelectorImage = selectedImage;
                activeSelectorScale = selectedScale;
            }
            else
            {
                activeSelectorImage = unselectedImage;
                activeSelectorScale = unselectedScale;
            }

            prev_mouseState = mouseState;
        }

        public void Draw()
        {            
            // Both sprites use their texture centre as origin, so position and selectorPos are
            // centres and scaling grows outward from them.
            spriteBatch.Draw(activeBarImage, position, null, Color.White, 0f, new Vector2(activeBarImage.Width / 2f, activeBarImage.Height / 2f), activeBarScale, SpriteEffects.None, 0f);
            spriteBatch.Draw(activeSelectorImage, selectorPos, null, Color.White, 0f, new Vector2(activeSelectorImage.Width / 2f, activeSelectorImage.Height / 2f), activeSelectorScale, SpriteEffects.None, 0f);
        }
    }

    /// <summary>
    /// Clipped text viewer: each Update draws UI_Value into an off-screen render target the size of
    /// the view area, shifted by the two scroll values. Draw stretches the background over the
    /// padded box and then places the render target inside the padding. Unlike SliderBar, position
    /// is the top-left corner and the hit test uses the mousePos argument. Because RenderViewPort
    /// begins and ends the shared SpriteBatch itself, Update has to be called while that batch is
    /// not already begun.
    /// </summary>
    public class TextBox : XNA_UI
    {
        GraphicsDevice graphDev;
        SpriteBatch spriteBatch;
        RenderTarget2D textWindow;

        MouseState mouseState;
        MouseState prev_mouseState;               

        public SpriteFont font;
        public Texture2D backgroundImage;

        public Vector2 position;
        Vector2 size;
        public Vector2 Size { get { return size; } }
        Vector2 padding;
        /// <summary>
        /// Total size is the view area plus padding on both sides. The render target is disposed
        /// and recreated at the view area's size, so a value with zero or negative width or height
        /// cannot be used.
        /// </summary>
        public Vector2 Padding { set { padding = value; size = new Vector2(textViewArea.X + padding.X * 2, textViewArea.Y + padding.Y * 2); textWindow.Dispose(); textWindow = new RenderTarget2D(graphDev, (int)textViewArea.X, (int)textViewArea.Y); } }
        Vector2 textViewArea;
        public Vector2 TextviewArea { set { textViewArea = value; size = new Vector2(textViewArea.X + padding.X * 2, textViewArea.Y + padding.Y * 2); textWindow.Dispose(); textWindow = new RenderTarget2D(graphDev, (int)textViewArea.X, (int)textViewArea.Y); } }

        public string UI_Value = "";
        /// <summary>
        /// Scroll fractions in 0..1, clamped each Update, that choose which part of text larger
        /// than the view area is visible.
        /// </summary>
        public float xScrollBarValue;
        public float yScrollBarValue;

        bool mouseOver;
        public bool MouseOver { get { return mouseOver; } }
        
        public TextBox(GraphicsDeviceManager gdm, SpriteBatch sb, SpriteFont newfont)
        {
            graphDev = gdm.GraphicsDevice;
            spriteBatch = sb;

            prev_mouseState = Mouse.GetState();
            
            font = newfont;

            position = Vector2.Zero;
            size = new Vector2(100f, 100f);                                                
            textViewArea = size;
            textWindow = new RenderTarget2D(graphDev, (int)textViewArea.X, (int)textViewArea.Y);

            // A single white pixel that Draw stretches over the whole box.
            backgroundImage = new Texture2D(graphDev, 1, 1);
            Color[] colorData = new Color[backgroundImage.Width * backgroundImage.Height];
            for (int i = 0; i < colorData.Length; i++) colorData[i] = new Color(255, 255, 255, 255);
            backgroundImage.SetData(colorData);

            xScrollBarValue = 0f;
            yScrollBarValue = 0f;
        }

        public void Update(GameTime gameTime, Point mousePos)
        {
            mouseState = XNA_Global.ms;

            // Clamping here, before RenderViewPort runs, keeps out-of-range values set from
            // outside from scrolling the text past its ends.
            xScrollBarValue = MathHelper.Clamp(xScrollBarValue, 0f, 1f);
            yScrollBarValue = MathHelper.Clamp(yScrollBarValue, 0f, 1f);

            mouseOver = false;
                        
            Rectangle mouseHitBox = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
            if (mouseHitBox.Contains(mousePos)) mouseOver = true;

            // The text is re-rendered every frame, so changes to UI_Value, font or scroll show up
            // on the next Draw.
            RenderViewPort();

            prev_mouseState = mouseState;
        }

        public void Draw()
        {
            spriteBatch.Draw(backgroundImage, new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y), Color.White);
            // The render target is drawn at its own size, offset by the padding, so the text
            // appears inset within the background.
            spriteBatch.Draw(textWindow, new Rectangle((int)(position.X + padding.X), (int)(position.Y + padding.Y), (int)textViewArea.X, (int)textViewArea.Y), Color.White);
        }

        public Texture2D RenderViewPort() 
        {
            // Clearing to transparent lets the background image show around and behind the text.
            // Resetting to null at the end returns drawing to the back buffer rather than to any
            // target that was set before the call.
            graphDev.SetRenderTarget(textWindow);
            graphDev.Clear(Color.Transparent);
            spriteBatch.Begin();

            Vector2 measuredString = font.MeasureString(UI_Value);
            Vector2 stringLocation = Vector2.Zero;
            // The offset is the overflow times the scroll fraction. Example: a 100-wide view
            // holding 300-wide text gives -100 at scroll 0.5 and -200 at 1, lining the text's
            // right end up with the view's right edge.
            stringLocation.X = (textViewArea.X - measuredString.X) * xScrollBarValue;
            stringLocation.Y = (textViewArea.Y - measuredString.Y) * yScrollBarValue;
            // Text narrower than the view gives a positive offset, which the upper bound of 0
            // turns into 0 so short text stays pinned to the top-left corner.
            stringLocation.X = MathHelper.Clamp(stringLocation.X, -measuredString.X, 0f);
            stringLocation.Y = MathHelper.Clamp(stringLocation.Y, -measuredString.Y, 0f);
            spriteBatch.DrawString(font, UI_Value, stringLocation, Color.Black);
                        
            spriteBatch.End();
            graphDev.SetRenderTarget(null);
                       
            // The same target Draw uses is returned, so callers can also draw the rendered text
            // elsewhere.
            return textWindow;
        }
    }
}
