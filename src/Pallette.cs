/*
 * Builds and runs a tile-picker panel for the map editor: the constructor loads a background, a
 * hover label and 47 picture buttons laid out in rows, and stores them in one list whose order is
 * fixed. Update runs once per frame. It refreshes every button against the current mouse position,
 * writes a name for whichever button is hovered into the label, and on a left click or an A press
 * over a button stores the matching MapPiece in Global.selectedDrawItem, where other code can read
 * it. Draw then paints the background, the buttons and the label inside one SpriteBatch Begin/End
 * pair. Update and Draw both depend on list indices 0 to 46 meaning the same buttons that the
 * constructor added, in the same order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Holds all panel state for one editor palette. The only thing it writes outside itself is
    /// Global.selectedDrawItem, which it sets from Update; nothing else leaves the instance.
    /// </summary>
    class Pallette
    {
        /// <summary>
        /// Copied from Global when the object is built, so Global.graphics, Global.spriteBatch and
        /// Global.content must be assigned before new Pallette() runs. If Content is still null
        /// then, the first Content.Load call in the constructor fails with a null reference.
        /// </summary>
        GraphicsDeviceManager graphics;
        /// <summary>
        /// The same batch object is handed to every RegularButton2 below, and Draw opens and closes
        /// it around all of them.
        /// </summary>
        SpriteBatch spriteBatch;
        ContentManager Content;
        /// <summary>
        /// Public flag that the constructor sets to false; Update and Draw in this class run
        /// without checking it.
        /// </summary>
        public bool active;

        /// <summary>
        /// Top-left corner of the background on screen. Every button position is stored as an
        /// offset from this point plus the point itself, so moving this value before the buttons
        /// are built moves the whole panel.
        /// </summary>
        Vector2 position;
        /// <summary>
        /// One font, loaded once, used for the hover label and passed into every button's
        /// constructor.
        /// </summary>
        SpriteFont font;
        /// <summary>
        /// Scratch texture reference that is reassigned before each button is built. When the
        /// constructor finishes it still points at the last texture loaded.
        /// </summary>
        Texture2D image;
        Texture2DwithFormat background;
        DrawString2DwithFormat testText;
        /// <summary>
        /// Scratch reference to the button being configured. Each block overwrites it only after
        /// the previous button has been added to the list, so buttons already added are untouched.
        /// </summary>
        RegularButton2 newbutton;
        /// <summary>
        /// Order is the contract. Update reads buttons[0] through buttons[46] by position, so
        /// inserting, removing or reordering a block in the constructor shifts every later index
        /// and pairs labels and MapPiece values with the wrong pictures.
        /// </summary>
        List<RegularButton2> buttons;
        
        /// <summary>
        /// Loads every asset up front and builds all buttons with the same recipe: load a texture,
        /// create the button, place it at cursor plus panel origin, give both states the same
        /// picture, set the scales, call AdjustSize, add it to the list, then advance the cursor.
        /// </summary>
        public Pallette() {
            graphics = Global.graphics;
            spriteBatch = Global.spriteBatch;
            Content = Global.content;
            active = false;

            // Asset name resolved by the ContentManager. If the asset is missing, Load throws
            // ContentLoadException and no Pallette is created.
            font = Content.Load<SpriteFont>("EditorFont");
            background = new Texture2DwithFormat(graphics, true);
            background.image = Content.Load<Texture2D>(@"Menu//textbox");
            // Centres the background on the point (640, 360), which is the middle of a 1280x720
            // screen. For example, an 800x600 textbox image gives position (640 - 400, 360 - 300)
            // = (240, 60).
            position = new Vector2(640.0f - background.image.Width / 2.0f, 360.0f - background.image.Height / 2.0f);
            background.position = position;
            // Unit scale, so the background is drawn at its texture's pixel size and the centring
            // arithmetic above stays correct.
            background.scaleV = new Vector2(1.0f, 1.0f);

            testText = new DrawString2DwithFormat(graphics, font, true);
            // X is the horizontal middle of the background and Y is 325 pixels below its top edge.
            // With the 800x600 example that is (240 + 400, 60 + 325) = (640, 385).
            testText.position = new Vector2(position.X + background.image.Width / 2.0f, position.Y + 325.0f);
            testText.color = Color.Black;

            buttons = new List<RegularButton2>();

            // Layout cursor held as an offset from the panel's top-left. Vector2 is a struct, so
            // newbutton.position receives its own value from the addition, and later changes to
            // the cursor do not move buttons already placed.
            Vector2 buttonPosition = Vector2.Zero;
            //Player Button
            buttonPosition = new Vector2(60, 50);
            // First row starts at offset (60, 50) and holds indices 0 to 6. With the panel at
            // (240, 60), this first button lands at (300, 110).
            image = Content.Load<Texture2D>(@"Cars//crsd");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            // Selected and unselected pictures get the same texture, so hovering does not swap the
            // image shown.
            newbutton.selectedPic.image = image;
      
            newbutton.unselectedPic.image = image;

            // Pictures and text get the same 0.45 scale so the button's parts stay in proportion.
            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Called only after the image and scales are set. The size.X read below is taken after
            // this call, so the horizontal gap depends on whatever AdjustSize leaves there.
            newbutton.AdjustSize();
            // Index 0, which Update reads as the player entry.
            buttons.Add(newbutton);

            // Moves the cursor right by the button's width plus a 10-pixel gap. A button 29 wide
            // starting at offset x 60 puts the next one at x 99.
            buttonPosition.X += (newbutton.size.X + 10);

            //Cop 1st Pass Button
            image = Content.Load<Texture2D>(@"Cars//crp1");
            // Index 1. The next five blocks add indices 1 to 5 in the same left-to-right sequence,
            // one per texture.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
     
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            // The cursor keeps accumulating across the row. After three buttons that are each 29
            // wide it sits at 60 + 3 × 39 = 177.
            buttonPosition.X += (newbutton.size.X + 10);

            //Cop 2nd Pass Button
            image = Content.Load<Texture2D>(@"Cars//crp2");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Cop 3rd Pass Button
            image = Content.Load<Texture2D>(@"Cars//crp3");
            // Index 3, third of the five consecutive entries.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);
                       
            //Cop 4th Pass Button
            image = Content.Load<Texture2D>(@"Cars//crp4");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Cop 5th Pass Button
            image = Content.Load<Texture2D>(@"Cars//crp5");
            // Index 5, the last of the five.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Sunday Driver Button
            image = Content.Load<Texture2D>(@"Cars//crg1");
            // Index 6, the last button on row one. No cursor advance follows because the next
            // block replaces the cursor outright.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            //Solid Tile
            buttonPosition = new Vector2(60, 100);
            // Index 7, which Update maps to MapPiece.Center.
            image = Content.Load<Texture2D>(@"Mappieces//crgs");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;       

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);
            buttonPosition.X += (newbutton.size.X + 10);

            //Corner cap
            image = Content.Load<Texture2D>(@"Mappieces//cric");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Corner cap
            image = Content.Load<Texture2D>(@"Mappieces//cric");
            // Index 9. It has the same picture as index 8 but drawn a quarter turn further round,
            // which is how this row gets four orientations from one texture.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Rotation is set on both pictures so the selected and unselected states agree. The
            // text is not rotated.
            newbutton.selectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Corner cap
            image = Content.Load<Texture2D>(@"Mappieces//cric");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 10 turns the same picture by PI, half a turn.
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Corner cap
            image = Content.Load<Texture2D>(@"Mappieces//cric");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 11 uses 3 × PI / 2, three quarters of a turn, which completes the set of 0,
            // 90, 180 and 270 degrees.
            newbutton.selectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);
            buttonPosition.X += (newbutton.size.X + 10);

            //Corner
            image = Content.Load<Texture2D>(@"Mappieces//croc");
            // Indices 12 to 15 repeat the four-rotation pattern, unrotated first, with a second
            // shared texture.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Corner
            image = Content.Load<Texture2D>(@"Mappieces//croc");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 13, a quarter turn.
            newbutton.selectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Corner
            image = Content.Load<Texture2D>(@"Mappieces//croc");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 14, a half turn.
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Corner
            image = Content.Load<Texture2D>(@"Mappieces//croc");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 15, three quarters of a turn, the last of this texture's four orientations.
            newbutton.selectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Horizontal
            image = Content.Load<Texture2D>(@"Mappieces//croh");
            // Indices 16 and 17 are a pair. The first is unrotated and the second is turned by PI,
            // so a half turn gives the opposite-side variant.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Horizontal
            image = Content.Load<Texture2D>(@"Mappieces//croh");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Half turn for index 17. Update maps it to HorizontalTop, while index 16 maps to
            // HorizontalBottom.
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Vertical
            image = Content.Load<Texture2D>(@"Mappieces//crov");
            // Indices 18 and 19 repeat the pair scheme with another texture: unrotated, then a
            // half turn.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Vertical
            image = Content.Load<Texture2D>(@"Mappieces//crov");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 19, a half turn, which Update maps to VerticalRight.
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Junction
            image = Content.Load<Texture2D>(@"Mappieces//crsj");
            // Indices 20 to 23 give one texture all four quarter-turn orientations.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Junction
            image = Content.Load<Texture2D>(@"Mappieces//crsj");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 21, a quarter turn.
            newbutton.selectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Junction
            image = Content.Load<Texture2D>(@"Mappieces//crsj");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Junction
            image = Content.Load<Texture2D>(@"Mappieces//crsj");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;

            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 23, the last button on row two. No cursor advance follows because row three
            // resets it.
            newbutton.selectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            //Center big
            buttonPosition = new Vector2(60, 140);
            // Index 24, a single unrotated piece.
            image = Content.Load<Texture2D>(@"Mappieces//crsb");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall corner
            image = Content.Load<Texture2D>(@"Mappieces//crsc");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall corner
            image = Content.Load<Texture2D>(@"Mappieces//crsc");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 26, a quarter turn.
            newbutton.selectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall corner
            image = Content.Load<Texture2D>(@"Mappieces//crsc");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 27, a half turn.
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall corner
            image = Content.Load<Texture2D>(@"Mappieces//crsc");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 28, three quarters of a turn.
            newbutton.selectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall end cap
            image = Content.Load<Texture2D>(@"Mappieces//crse");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall end cap
            image = Content.Load<Texture2D>(@"Mappieces//crse");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 30, a quarter turn.
            newbutton.selectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall end cap
            image = Content.Load<Texture2D>(@"Mappieces//crse");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 31, a half turn.
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall end cap
            image = Content.Load<Texture2D>(@"Mappieces//crse");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 32, three quarters of a turn.
            newbutton.selectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Cross junction
            image = Content.Load<Texture2D>(@"Mappieces//crst");
            // Index 33, a single piece drawn without rotation.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single center wall
            image = Content.Load<Texture2D>(@"Mappieces//crsv");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single center wall
            image = Content.Load<Texture2D>(@"Mappieces//crsv");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Quarter turn for index 35, which Update maps to SingleWallHorizontal, while the
            // unrotated index 34 maps to SingleWallVertical.
            newbutton.selectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall junction
            image = Content.Load<Texture2D>(@"Mappieces//crst2");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall junction
            image = Content.Load<Texture2D>(@"Mappieces//crst2");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 37, a quarter turn.
            newbutton.selectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall junction
            image = Content.Load<Texture2D>(@"Mappieces//crst2");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 38, a half turn.
            newbutton.selectedPic.rotation = (float)Math.PI;
            newbutton.unselectedPic.rotation = (float)Math.PI;
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            buttonPosition.X += (newbutton.size.X + 10);

            //Single wall junction
            image = Content.Load<Texture2D>(@"Mappieces//crst2");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            // Index 39, three quarters of a turn. It ends row three, again with no cursor advance.
            newbutton.selectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.unselectedPic.rotation = 3.0f * (float)Math.PI / 2.0f;
            newbutton.AdjustSize();
            buttons.Add(newbutton);


            // Row four starts at offset y 180 and holds indices 40 to 44.
            buttonPosition = new Vector2(60, 180);
            //Center small
            image = Content.Load<Texture2D>(@"Mappieces//crss");
            // Index 40, the last map-piece texture, at the usual 0.45 scale.
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.buttonText.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);
            buttonPosition.X += (newbutton.size.X + 10);

            //streetlight
            image = Content.Load<Texture2D>(@"MapDetails//crstl");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;
            newbutton.selectedPic.scaleV = new Vector2(1.0f, 1.0f);
            newbutton.unselectedPic.scaleV = new Vector2(1.0f, 1.0f);
            newbutton.buttonText.scaleV = new Vector2(1.0f, 1.0f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);
            buttonPosition.X += (newbutton.size.X + 10);

            //Coins
            image = Content.Load<Texture2D>(@"ScoreItems//crcoin");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;
            // Index 42 is scaled to 0.85, and its text scale is matched to it.
            newbutton.selectedPic.scaleV = new Vector2(0.85f, 0.85f);
            newbutton.unselectedPic.scaleV = new Vector2(0.85f, 0.85f);
            newbutton.buttonText.scaleV = new Vector2(0.85f, 0.85f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);
            buttonPosition.X += (newbutton.size.X + 10);

            //Dollar
            image = Content.Load<Texture2D>(@"ScoreItems//crSingleDollarSprite");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;

            // Index 43 is scaled down to 0.25, the smallest factor in the palette.
            newbutton.selectedPic.scaleV = new Vector2(0.25f, 0.25f);
            newbutton.unselectedPic.scaleV = new Vector2(0.25f, 0.25f);
            newbutton.buttonText.scaleV = new Vector2(0.25f, 0.25f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);
            buttonPosition.X += (newbutton.size.X + 10);

            //TNT
            image = Content.Load<Texture2D>(@"ScoreItems//crtnt");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;
            // Index 44 at 0.9, the last button on row four.
            newbutton.selectedPic.scaleV = new Vector2(0.9f, 0.9f);
            newbutton.unselectedPic.scaleV = new Vector2(0.9f, 0.9f);
            newbutton.buttonText.scaleV = new Vector2(0.9f, 0.9f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);

            // Row five at offset y 230 holds one button, index 45. Because it has its own row, no
            // advance is needed after index 44.
            buttonPosition = new Vector2(60, 230);
            //Police Station
            image = Content.Load<Texture2D>(@"MapDetails//crbp");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;
            // Index 45 is scaled to 0.4.
            newbutton.selectedPic.scaleV = new Vector2(0.4f, 0.4f);
            newbutton.unselectedPic.scaleV = new Vector2(0.4f, 0.4f);
            newbutton.buttonText.scaleV = new Vector2(0.4f, 0.4f);
            newbutton.AdjustSize();
            buttons.Add(newbutton);
            

            // The x offset is half the background's width rather than the left-margin cursor, so
            // this button is placed relative to the panel's horizontal middle. With the 800-wide
            // example it lands at offset (400, 250), which is screen (640, 310).
            buttonPosition = new Vector2(background.image.Width / 2.0f, 250);
            //Erase (white box)
            image = Content.Load<Texture2D>(@"whitebox");
            newbutton = new RegularButton2(graphics, spriteBatch, font);
            newbutton.position = buttonPosition + position;
            newbutton.selectedPic.image = image;
            newbutton.unselectedPic.image = image;
            // The label text is set to an empty string and coloured white, so any text the button
            // draws does not show against the picture.
            newbutton.buttonText.text = "";
            newbutton.buttonText.color = Color.White;
            newbutton.selectedPic.scaleV = new Vector2(0.45f, 0.45f);
            newbutton.unselectedPic.scaleV = new Vector2(0.45f, 0.45f);
            // The text scale (0.5, 1.0) differs from the picture scale, and both are set before
            // AdjustSize runs.
            newbutton.buttonText.scaleV = new Vector2(0.5f, 1.0f);
            newbutton.AdjustSize();
            // The last add. The list now holds 47 entries, and index 46 must stay the entry that
            // Update maps to MapPiece.None.
            buttons.Add(newbutton);
        }

        /// <summary>
        /// Runs once per frame. It updates every button first, then builds the hover label, then
        /// checks for a selection. Hover state has to be refreshed before MouseOver is read, so the
        /// loop must come before both chains of checks below.
        /// </summary>
        public void Update(GameTime gameTime) {
            // Set to true if at least one button reports MouseOver after its update this frame.
            bool mouseon = false;
            // Cleared every frame, so the label disappears as soon as the pointer leaves all
            // buttons.
            testText.text = "";
            foreach (RegularButton2 b in buttons) {
                // The mouse position is truncated toward zero into integer pixels before
                // hit-testing. For example, (312.7, 88.2) becomes (312, 88).
                Point point = new Point((int)Global.mousePos.X, (int)Global.mousePos.Y);
                // Each button receives this frame's time and pointer before its MouseOver is read
                // on the next line.
                b.Update(gameTime, point);

                // Short-circuit OR. Once one button is hovered, the later buttons' MouseOver is
                // not read here, but every button's Update has already run.
                mouseon = mouseon || b.MouseOver;
            }
            // The prefix is added only when something is hovered. Hovering index 42 gives the
            // final label "Item: coin".
            if (mouseon) testText.text = "Item: ";

            //Player
            if (buttons[0].MouseOver) testText.text += "player";
            if (buttons[1].MouseOver)testText.text += "cop 1st pass";
            if (buttons[2].MouseOver)testText.text += "cop 2nd pass";
            if (buttons[3].MouseOver)testText.text += "cop 3rd pass";
            if (buttons[4].MouseOver)testText.text += "cop 4th pass";
            if (buttons[5].MouseOver)testText.text += "cop 5th pass";
            
            
            // Index 6 is the last entry of row one.
            if (buttons[6].MouseOver)testText.text += "sunday driver";

            // Row two names, indices 7 to 23, follow in the same order the constructor added them.
            if (buttons[7].MouseOver)testText.text += "solid tile";
            if (buttons[8].MouseOver)testText.text += "corner cap upper right";
            if (buttons[9].MouseOver)testText.text += "corner cap lower right";
            if (buttons[10].MouseOver)testText.text += "corner cap lower left";
            if (buttons[11].MouseOver)testText.text += "corner cap upper left";
            if (buttons[12].MouseOver)testText.text += "corner lower left";
            if (buttons[13].MouseOver)testText.text += "corner upper left";
            if (buttons[14].MouseOver)testText.text += "corner upper right";
            if (buttons[15].MouseOver)testText.text += "corner lower right";
            if (buttons[16].MouseOver)testText.text += "horizontal lower";
            if (buttons[17].MouseOver)testText.text += "horizontal upper";
            if (buttons[18].MouseOver)testText.text += "vertical left";
            if (buttons[19].MouseOver)testText.text += "vertical right";
            if (buttons[20].MouseOver)testText.text += "junction to upper";
            if (buttons[21].MouseOver)testText.text += "jucntion to right";
            if (buttons[22].MouseOver)testText.text += "junction to lower";
            if (buttons[23].MouseOver)testText.text += "junction to left";
            
            
            
            // Row three names, indices 24 to 39.
            if (buttons[24].MouseOver)testText.text += "center big";
            if (buttons[25].MouseOver)testText.text += "single wall corner lower right";
            if (buttons[26].MouseOver)testText.text += "single wall corner lower left";
            if (buttons[27].MouseOver)testText.text += "single wall corner upper left";
            if (buttons[28].MouseOver)testText.text += "single wall corner upper right";
            if (buttons[29].MouseOver)testText.text += "single wall endcap bottom";
            if (buttons[30].MouseOver)testText.text += "single wall endcap left";
            if (buttons[31].MouseOver)testText.text += "single wall endcap top";
            if (buttons[32].MouseOver)testText.text += "single wall endcap right";
            if (buttons[33].MouseOver)testText.text += "cross junction";
            if (buttons[34].MouseOver)testText.text += "vertical center wall";
            if (buttons[35].MouseOver)testText.text += "horizontal center wall";
            if (buttons[36].MouseOver)testText.text += "junction to right";
            if (buttons[37].MouseOver)testText.text += "junction to down";
            if (buttons[38].MouseOver)testText.text += "junction to left";
            if (buttons[39].MouseOver)testText.text += "junction to up";
            // Rows four and five, indices 40 to 45.
            if (buttons[40].MouseOver)testText.text += "center small";
            if (buttons[41].MouseOver)testText.text += "street light";
            if (buttons[42].MouseOver)testText.text += "coin";
            if (buttons[43].MouseOver)testText.text += "dollar";
            if (buttons[44].MouseOver)testText.text += "tnt";
            if (buttons[45].MouseOver)testText.text += "police station";
            // The erase entry at index 46.
            if (buttons[46].MouseOver)testText.text += "empty / erase";


            // A button is chosen when it is hovered and either the left mouse button or controller
            // A registers a single press this frame. The controller is looked up at the index
            // XNA_Global.masterIndex. Because of short-circuiting, the controller check is skipped
            // when the mouse test is true.
            if (buttons[0].MouseOver && (XNA_Global.mouseLeftButtonHitOnce() || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Player;

            // The next five checks map indices 1 to 5 to Cop1 to Cop5, one to one in list order.
            if (buttons[1].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Cop1;
            if (buttons[2].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Cop2;
            if (buttons[3].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Cop3;
            if (buttons[4].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Cop4;
            if (buttons[5].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Cop5;
            
            
            if (buttons[6].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SundayDriver;


            // Index 7 selects MapPiece.Center.
            if (buttons[7].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Center;
            // Indices 8 to 11 select corner pieces in the order set by the constructor's
            // rotations. Changing a rotation there changes which picture goes with which enum
            // value here.
            if (buttons[8].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.CornerBottomLeft;
            if (buttons[9].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.CornerTopLeft;
            if (buttons[10].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.CornerTopRight;
            if (buttons[11].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.CornerBottomRight;
            if (buttons[12].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.BottomRight;
            if (buttons[13].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.TopRight;
            if (buttons[14].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.TopLeft;
            if (buttons[15].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.BottomLeft;
            // Indices 16 to 19 select the two horizontal and two vertical variants.
            if (buttons[16].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.HorizontalBottom;
            if (buttons[17].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.HorizontalTop;
            if (buttons[18].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.VerticalLeft;
            if (buttons[19].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.VerticalRight;
            // Indices 20 to 23 select the four junction orientations.
            if (buttons[20].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.JunctionDown;
            if (buttons[21].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.JunctionLeft;
            if (buttons[22].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.JunctionUp;
            if (buttons[23].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.JunctionRight;
            
            
            // The row-three selections start here: indices 24 to 39.
            if (buttons[24].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.CenterAloneBig;
            if (buttons[25].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleCornerBottomRight;
            if (buttons[26].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleCornerBottomLeft;
            if (buttons[27].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleCornerTopLeft;
            if (buttons[28].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleCornerTopRight;
            if (buttons[29].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleEndCapDown;
            if (buttons[30].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleEndCapLeft;
            if (buttons[31].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleEndCapUp;
            if (buttons[32].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleEndCapRight;
            // Index 33 selects SingleCross. The next two indices select the vertical and
            // horizontal variants built from one texture.
            if (buttons[33].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleCross;
            if (buttons[34].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleWallVertical;
            if (buttons[35].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleWallHorizontal;
            if (buttons[36].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleTRight;
            if (buttons[37].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleTDown;
            if (buttons[38].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleTLeft;
            if (buttons[39].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.SingleTUp;
            // The row-four and row-five selections: indices 40 to 45.
            if (buttons[40].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.CenterAloneSmall;
            if (buttons[41].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.StreetLight;
            if (buttons[42].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Coin;
            if (buttons[43].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.Money;
            if (buttons[44].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.TNT;
            if (buttons[45].MouseOver && (XNA_Global.mouseLeftButtonHitOnce()|| XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.PoliceStation;
            // Index 46 stores MapPiece.None, so selecting the erase entry clears the chosen item.
            // These are independent ifs, so when several tests pass in one frame, the highest
            // index checked wins.
            if (buttons[46].MouseOver && (XNA_Global.mouseLeftButtonHitOnce() || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A)))
                Global.selectedDrawItem = MapPiece.None;
     
        }

        /// <summary>
        /// Paints the whole panel in one batch. Because Begin and End are called here, the caller
        /// must not already have Global.spriteBatch open; XNA throws InvalidOperationException when
        /// Begin is called twice without End in between.
        /// </summary>
        public void Draw() {
            // Immediate mode sends each draw as it is issued, so the call order below sets the
            // layering. NonPremultiplied blending treats texture colours as not premultiplied by
            // alpha.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            // The background is drawn first so the buttons and label appear on top of it, using
            // every formatting field stored on the background object.
            spriteBatch.Draw(background.image, background.position,
                               background.sourceRectangle, background.color,
                               background.rotation, background.origin,
                               background.scaleV, background.spriteEffects,
                               background.layerdepth);
            // Each button was built with this same spriteBatch, and its Draw runs while this batch
            // is open.
            foreach (RegularButton2 b in buttons) b.Draw();
            // Recomputed every frame, after Update has rewritten the text, so any origin derived
            // from the string matches the current label.
            testText.setOriginToCenterText();
            // The label is drawn last, above everything else. When nothing is hovered, the text is
            // empty and nothing visible is drawn.
            spriteBatch.DrawString(testText.font, testText.text,
                                        testText.position, testText.color,
                                        testText.rotation, testText.origin,
                                        testText.scaleV, testText.spriteEffects,
                                        testText.layerdepth);
            // Closes the batch that was opened at the start of this method, so the shared
            // spriteBatch is free for the next caller.
            spriteBatch.End();
        }
    }
}
