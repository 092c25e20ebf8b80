/*
 * Keeps a list of named scores and shows the top ten over the title picture until the player
 * dismisses it. Initialize creates the empty list and LoadContent fills it with ten zero-score
 * placeholders, so LoadContent must follow Initialize, and each extra LoadContent call appends ten
 * more. While the global state names this scene, Update sorts the list highest first and watches
 * for a dismiss input, which starts a transition to the start screen. Draw renders the sorted rows
 * into the screen's own render target.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Because this is a struct, scoreList holds copies; changing an entry means writing a new
    /// value back into the list.
    /// </summary>
    public struct ScoreEntry
    {
        public string name;
        public int score;
        public Color lineColor;
        public bool active;

        public ScoreEntry(bool newActive)
        {
            name = "";
            score = 0;
            lineColor = Color.White;
            active = newActive;
        }
    }

    public class HighScoreScreen
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        //Stores the content of game resources like textures
        private ContentManager Content;

        //Role: This will be the Output screen of the level object
        private RenderTarget2D outputScreen;

        //Role: Actual output of this screen
        private Texture2DwithFormat results;

        //Position of the text box
        private Vector2 textBoxOffset;
        private Vector2 textBoxScaleV;
        private Vector2 textBoxOrigin;

        private string header;
        private string message;

        private int numOfLinesToDisplay;

        public List<ScoreEntry> scoreList;

        public HighScoreScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;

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
            message = "";
            // Caps how many rows Draw prints; entries past the tenth stay in the list but are
            // never shown.
            numOfLinesToDisplay = 10;

            scoreList = new List<ScoreEntry>();
        }

        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;
            textBoxOffset = new Vector2(0.0f, 170.0f);
            textBoxScaleV = new Vector2(1.0f, 1.0f);
            // The menu box's centre is used as the origin for both the menu box and the black
            // square drawn beneath it.
            textBoxOrigin = Global.centerImage(Global.menuBox);
            header = "High Scores:";
            for(int i = 0; i < numOfLinesToDisplay; i++)
            {
                ScoreEntry item = new ScoreEntry(true);
                item.name = "  Empty  ";
                item.score = 0;
                scoreList.Add(item);
            }
        }

        public void UnloadContent()
        {

        }

        public void Update(GameTime gameTime)
        {
            // Runs only while slot 0 is None and slot 1 names this scene.
            if (Global.gameState[0] != GameState.None || Global.gameState[1] != GameState.HighScoreScreen) return;

            // Sorted every frame with CompareScore, so the highest score comes first; List.Sort is
            // not stable, so entries with equal scores may swap places.
            scoreList.Sort(CompareScore);

            if (XNA_Global.keyHitOnce(Keys.Space) ||
                XNA_Global.keyHitOnce(Keys.Escape) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.B) ||
                XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Back))
            {
                // The effect volume is its own level times the master slider value, clamped to
                // 0–1: 0.8 × 0.5 gives 0.4.
                Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                Global.menuSelect_sfx_inst.Play();
                //Sets volume
                Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                // Slot 0 becomes Transition and slot 2 names the scene to enter next, here the
                // start screen.
                Global.gameState[0] = GameState.Transition;
                Global.gameState[2] = GameState.StartScreen;
            }

        }

        /// <summary>
        /// Returns 1 when item1 scores lower, so higher scores sort earlier: comparing 500 with 200
        /// gives -1 and 500 is placed first; ties return 0.
        /// </summary>
        public int CompareScore(ScoreEntry item1, ScoreEntry item2)
        {
            if (item1.score < item2.score)
                return 1;
            else if (item1.score == item2.score)
                return 0;
            else
                return -1;
        }

        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            spriteBatch.Draw(Global.startPic.image,
                    Global.startPic.position,
                    Global.startPic.sourceRectangle,
                    Global.startPic.color,
                    Global.startPic.rotation,
                    Global.startPic.origin,
                    Global.startPic.scaleV,
                    Global.startPic.spriteEffects,
                    Global.startPic.layerdepth);

            //Black backgroud screen
            spriteBatch.Draw(Global.blackSquare, Global.centerScreen + textBoxOffset, null, Color.White, 0, textBoxOrigin, textBoxScaleV, SpriteEffects.None, 0);

            //This will draw the image that 
            spriteBatch.Draw(Global.menuBox, Global.centerScreen + textBoxOffset, null, Color.White, 0, textBoxOrigin, textBoxScaleV, SpriteEffects.None, 0);

            
            Vector2 offset = Global.font.MeasureString(header);
            // Half the measured size becomes the origin, which centres the header on its position;
            // the origin is in unscaled pixels, so the 0.75 scale keeps it centred.
            offset /= 2;
            //Draw the header
            spriteBatch.DrawString(Global.font, header, Global.centerScreen + new Vector2(0.0f, 25.0f), Color.White, 0, offset, 0.75f, SpriteEffects.None, 0);

            message = "";

            float scale = 0.5f;

            float offsetY = 0;

            int index = 0;
            foreach (ScoreEntry entry in scoreList)
            {
                // Rows stop after numOfLinesToDisplay. The format pads the score to nine digits
                // with group separators, so 12345 prints as 000,012,345 under an en-US style
                // culture.
                if (index < numOfLinesToDisplay)
                    message = String.Format("{0:000,000,000}", entry.score) + " - " + entry.name;
                else
                    break;

                // Rows are left-aligned from 140 pixels left of centre, start 50 below it, and are
                // tinted with the entry's own lineColor.
                spriteBatch.DrawString(Global.font, message, Global.centerScreen + new Vector2(-140.0f, 50.0f) + new Vector2(0, offsetY), entry.lineColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                // Rows step by half the font's line spacing to match the 0.5 scale: with a spacing
                // of 40, rows land 20 pixels apart and the tenth sits 230 below centre.
                offsetY += Global.font.LineSpacing * scale;

                index++;
            }

            spriteBatch.End();

            //-----------------------------------------------------END SPRITE BATCH
            graphics.GraphicsDevice.SetRenderTarget(null);

            // The returned wrapper is reused and points at the render target itself, so each Draw
            // overwrites the previous frame's image.
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();

            //Return the draw results
            return results;
        }
    }
}
