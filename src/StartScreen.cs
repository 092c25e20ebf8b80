/*
 * Runs the main menu. It starts on the title picture and waits for a start press from the keyboard
 * or any of four controllers, recording who pressed as the master controller. It then shows seven
 * buttons moved with up and down. A choice either starts a scene transition through the global
 * state slots, opens the master volume slider, or raises the instruction or dialogue box overlay.
 * While an overlay is active, Update hands input to it alone and Draw composites its output over
 * the menu.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cops_N_Robbers
{
    public class StartScreen
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        //Stores the content of game resources like textures
        private ContentManager Content;

        //Role: This will be the Output screen of the level object
        private RenderTarget2D outputScreen;

        //Role: Actual output of this screen
        private Texture2DwithFormat results;

        //Controls entering into the options and changing the selected item
        private bool showOptions = false;

        //Choices for the main menu
        private string[] message;

        //Colour for the hilighting the menu item text.
        private Color[] hiLiteColor;

        //Indicates the current menu item selected
        private int selectedItem = 0;

        /// <summary>
        /// Hold the latest output of the two overlays; they start as empty wrappers from Initialize
        /// and are replaced by each overlay's Draw while it is active.
        /// </summary>
        private Texture2DwithFormat showInstructionScreen;
        private Texture2DwithFormat showDialogueBoxScreen;

        /// <summary>
        /// Base offset of the menu panel from screen centre, reset on every Draw to 0 across and 85
        /// down.
        /// </summary>
        float xOffset, yOffset;

        //Role: Indicates where the mouse position is.
        private Point mousePos;

        //Role: Indicates the position of the of volume message text on the screen that is a string.
        private string masterVolumeText;

        //Role: Indicates the position of the volume message text on the screen that is a offset vector2
        private Vector2 masterVolumeTextOffset;

        //Role: Indicates that the master volume is active or not.
        private bool masterVolumeActive = false;

        /// <summary>
        /// The render target matches the back buffer so the menu maps one to one onto the screen.
        /// </summary>
        public StartScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;

            outputScreen = new RenderTarget2D(graphics.GraphicsDevice,
                graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                false,
                graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                DepthFormat.Depth24);

            // Both overlays are constructed here and stored in Global, where their active flags
            // also live; this screen forwards Initialize, LoadContent and UnloadContent to them.
            Global.instructionScreen = new InstructionScreen();
            Global.dialogueBoxScreen = new DialogueBoxScreen();
        }

        public void Initialize()
        {
            results = new Texture2DwithFormat(graphics, true);
            showInstructionScreen = new Texture2DwithFormat(graphics, true);
            showDialogueBoxScreen = new Texture2DwithFormat(graphics, true);

            Global.instructionScreen.Initialize();
            Global.dialogueBoxScreen.Initialize();

            // Puts the menu back to the title phase with the first item selected and the slider
            // closed.
            showOptions = false;

            selectedItem = 0;

            mousePos = new Point(0, 0);

            masterVolumeActive = false;
        }

        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;

            Global.instructionScreen.LoadContent();
            Global.dialogueBoxScreen.LoadContent();

            #region master volume
            // The master volume slider is kept in Global. HighScoreScreen and this screen scale
            // every menu sound by its UI_Value, so it must exist before those sounds play. It
            // starts at half volume.
            Global.masterVolume = new SliderBar(graphics, spriteBatch);
            Global.masterVolume.BarBackgroundImageH = Content.Load<Texture2D>("Menu//vbar");
            Global.masterVolume.SelectedImage = Content.Load<Texture2D>("Menu//vbtn_off");
            Global.masterVolume.UnselectedImage = Content.Load<Texture2D>("Menu//vbtn_on");
            Global.masterVolume.Position = Global.centerScreen;
            Global.masterVolume.interactive = true;
            Global.masterVolume.UI_Value = 0.50f;
            #endregion

            // The number of entries must match the indices used in the Update switch and the Draw
            // layout.
            int numOfEntries = 7;

            message = new string[numOfEntries];
            hiLiteColor = new Color[numOfEntries];

            // Both arrays share numOfEntries, and Update wraps selectedItem using both lengths, so
            // they must stay the same size.
            for (int i = 0; i < numOfEntries; i++)
            {
                message[i] = "";
                hiLiteColor[i] = Color.Black;
            }
            

            message[0] = "Play game";
            message[1] = "Level Editor";
            message[2] = "Options";
            message[3] = "Instructions";
            message[4] = "High Scores";
            message[5] = "Credits";
            message[6] = "Exit";
        }

        public void UnloadContent()
        {
            Global.instructionScreen.UnloadContent();
            Global.dialogueBoxScreen.UnloadContent();
        }

        public void Update(GameTime gameTime)
        {
            // Runs only while slot 0 is None and slot 1 names the start screen.
            if (Global.gameState[0] != GameState.None || Global.gameState[1] != GameState.StartScreen) return;

            // An active overlay takes all input, and the menu, slider and previous-state
            // bookkeeping below are skipped for that frame. The instruction overlay wins if both
            // flags are set.
            if(Global.instructionScreenActive)
            {
                Global.instructionScreen.Update(gameTime);
            }
            else if(Global.DialogueBoxScreenActive)
            {
                Global.dialogueBoxScreen.Update(gameTime);
            }
            else
            {

                #region master volume
            // The slider is modal: while it is open, menu navigation and selection are not read.
            if (masterVolumeActive)
            {
                //set mouse position equal to mouse position on map
                mousePos.X = (int)Global.mousePos.X;
                mousePos.Y = (int)Global.mousePos.Y;

                // The slider receives the global mouse position truncated to whole pixels.
                Global.masterVolume.Update(gameTime, mousePos);

                // Held keys, the D-pad or the stick past 0.2 nudge the value by 0.0025 on each
                // Update, not once per press. At 60 updates a second that is 0.15 a second, so the
                // full range takes about seven seconds. Pressing both directions cancels out.
                if (XNA_Global.kbs.IsKeyDown(Keys.Left) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadLeft) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X < -0.2f)
                {
                    Global.masterVolume.UI_Value -= 0.0025f;
                }
                if (XNA_Global.kbs.IsKeyDown(Keys.Right) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadRight) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.X > 0.2f)
                {
                    Global.masterVolume.UI_Value += 0.0025f;
                }

                // Space, A or B close the slider.
                if (XNA_Global.keyHitOnce(Keys.Space) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.B))
                {
                    masterVolumeActive = !masterVolumeActive;

                    // Music volume is applied only when the slider closes, so the music does not
                    // follow the slider while it moves: music_volume 0.6 at a slider value of 0.5
                    // gives 0.3.
                    MediaPlayer.Volume = Global.music_volume * Global.masterVolume.UI_Value;

                    Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                    Global.menuSelect_sfx_inst.Play();
                    Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);
                }
            }
            #endregion

            else
            {
                #region Select menu item
                // Once the title has been passed, up and down move the highlight and Space or A
                // chooses it.
                if (showOptions)
                {
                    // The stick counts as a press only on the frame it crosses 0.2, compared
                    // against gpsPrev from the previous frame, so holding it moves the highlight
                    // one step.
                    if (XNA_Global.keyHitOnce(Keys.Up) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadUp) ||
                        //Analog stick movement for up
                        (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y > 0.2f &&
                         !(XNA_Global.gpsPrev.ThumbSticks.Left.Y > 0.2f)))
                    {
                        Global.menuUp_sfx_inst = Global.menuUp_sfx.CreateInstance();
                        Global.menuUp_sfx_inst.Play();
                        //Sets volume
                        Global.menuUp_sfx_inst.Volume = MathHelper.Clamp(Global.menuUp_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                        selectedItem--;
                    }
                    if (XNA_Global.keyHitOnce(Keys.Down) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadDown) ||
                        //Analog stick movement for down
                        (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y < -0.2f &&
                         !(XNA_Global.gpsPrev.ThumbSticks.Left.Y < -0.2f)))
                    {
                        Global.menuDown_sfx_inst = Global.menuDown_sfx.CreateInstance();
                        Global.menuDown_sfx_inst.Play();
                        //Sets volume
                        Global.menuDown_sfx_inst.Volume = MathHelper.Clamp(Global.menuDown_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                        selectedItem++;
                    }
                    // Wraps both ends: from 0, up gives -1, which becomes 6; from 6, down gives 7,
                    // which the modulo turns into 0. The negative case is handled first because C#
                    // % keeps the sign, so -1 % 7 stays -1.
                    if (selectedItem < 0)
                        selectedItem = hiLiteColor.Length - 1;

                    selectedItem %= message.Length;

                    if (XNA_Global.keyHitOnce(Keys.Space) ||
                        XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A))
                    {
                        Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                        Global.menuSelect_sfx_inst.Play();
                        //Sets volume
                        Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                        // Items 0, 1, 4 and 5 leave this screen: slot 0 becomes Transition and
                        // slot 2 names the scene to enter. Items 2, 3 and 6 stay here and open the
                        // slider or an overlay.
                        switch (selectedItem)
                        {
                            case 0: //Play
                                Global.gameState[0] = GameState.Transition;
                                Global.gameState[2] = GameState.GamePlayScreen;
                                Global.gamePlay1stLoad = true; //Flag to reset the time upon first loading
                                Global.gamePlayScreenReset = true; //Flag to tell the game play screen to reset itself
                                Global.gameOver = false; //Reset this flag to tell the game it is not over so the game will start from the beginning
                                break;
                            case 1: //Level editor, opening on level 1
                                Global.gameState[0] = GameState.Transition;
                                Global.gameState[2] = GameState.EditorScreen;
                                Global.editor1stLoad = true;
                                break;
                            case 2:
                                masterVolumeActive = !masterVolumeActive;
                                break;
                            case 3:
                                Global.instructionScreen.fadeIn = true;
                                Global.instructionScreenActive = true;
                                break;
                            case 4: //High scores
                                Global.gameState[0] = GameState.Transition;
                                Global.gameState[2] = GameState.HighScoreScreen;
                                break;
                            case 5:
                                Global.gameState[0] = GameState.Transition;
                                Global.gameState[2] = GameState.CreditsScreen;
                                break;
                            // Exit does not quit here; it raises the dialogue box overlay and sets
                            // its fadeIn flag.
                            case 6:
                                Global.dialogueBoxScreen.fadeIn = true;
                                Global.DialogueBoxScreenActive = true;
                                break;
                        }
                    }
                }
                else
                {
                    #region Enter options menu
                    // Controllers 0 to 3 are polled. Space also counts, and because it matches on
                    // the first pass, a keyboard press always makes controller 0 the master.
                    for (int i = 0; i < 4; i++)
                    {
                        if (
                             XNA_Global.keyHitOnce(Keys.Space) ||
                             XNA_Global.controllers[i].buttonHitOnce(Buttons.Start) ||
                             XNA_Global.controllers[i].buttonHitOnce(Buttons.A) ||
                             XNA_Global.controllers[i].touchedOnce())
                        {
                            Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                            Global.menuSelect_sfx_inst.Play();
                            //Sets volume
                            Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                            //set the master controller to the index of the controller that pressed a key below
                            XNA_Global.masterIndex = (PlayerIndex)i;

                            // The opening press is handled in this branch, so it is not also read
                            // as a menu choice in the same frame.
                            showOptions = true;
                            break;
                        }
                    }
                    #endregion
                }
                #endregion

                #region Update each item's color
                // Recomputed every frame: all items white and the selected one red; Draw picks the
                // red button by this colour.
                for (int i = 0; i < hiLiteColor.Length; i++)
                    hiLiteColor[i] = Color.White;

                hiLiteColor[selectedItem] = Color.Red;
                #endregion

                //This records the state info for current frame for both the kb and the xbox controller for components in next frame.
                XNA_Global.kbsPrev = XNA_Global.kbs;
                // gpsPrev is copied only when a controller is active; the stick edge test above
                // compares against it on the next frame.
                if (XNA_Global.activeControllerNum > -1)
                    XNA_Global.gpsPrev = XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState;
            }
        }
        }

        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            // Overlays render first, outside this screen's sprite batch; their results are
            // composited at the end of the batch so they appear over the menu.
            if (Global.instructionScreenActive)
                showInstructionScreen = Global.instructionScreen.Draw(gameTime);

            if (Global.DialogueBoxScreenActive)
                showDialogueBoxScreen = Global.dialogueBoxScreen.Draw(gameTime);

            graphics.GraphicsDevice.SetRenderTarget(outputScreen);
            graphics.GraphicsDevice.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
            // Only colour is cleared, to transparent black, so undrawn areas stay see-through when
            // the result is composited.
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

            xOffset = 0.0f;
            yOffset = 85.0f;

            Vector2 textSize;
            Vector2 loc;
            // The panel and buttons are drawn only after the title press; before that, only the
            // title picture shows.
            if (showOptions)
            {
                //Black backgroud screen
                spriteBatch.Draw(Global.blackSquare, Global.NewVector(Global.centerScreen + new Vector2(xOffset, yOffset + 42.0f)), null, Color.White, 0, Global.centerImage(Global.blackSquare), Global.NewVector(new Vector2(1.0f, 1.3f)), SpriteEffects.None, 0);

                //This will draw the image that 
                spriteBatch.Draw(Global.menuBox, Global.NewVector(Global.centerScreen + new Vector2(xOffset, yOffset + 42.0f)), null, Color.White, 0, Global.centerImage(Global.menuBox), Global.NewVector(new Vector2(1.0f, 1.3f)), SpriteEffects.None, 0);

                //location for the start of the Menu
                loc = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);
                // The first button centre starts 2.5 line spacings above screen centre and is then
                // shifted down by yOffset: with a spacing of 30 that is 75 − 85, so it lands 10
                // pixels below centre.
                loc.Y -= (Global.font.LineSpacing * 2.5f - yOffset);
                for (int i = 0; i < message.Length; i++)
                {
                    Texture2D buttonImg = Global.blueButton;
                    if (hiLiteColor[i] == Color.Red)
                        buttonImg = Global.redButton;

                    // The Play, Options and Exit button centres are written to Global on every
                    // Draw.
                    switch (i)
                    {
                        case 0: //Play
                            Global.menuLocationPlay = Global.NewVector(loc);
                            break;
                        case 1:
                            break;
                        case 2: //Options
                            Global.menuLocationOptions = Global.NewVector(loc);
                            break;
                        case 3:
                            break;
                        case 4:
                            break;
                        case 5:
                            break;
                        case 6: //Exit
                            Global.menuLocationExit = Global.NewVector(loc);
                            break;
                    }

                    spriteBatch.Draw(buttonImg, Global.NewVector(loc), null, Color.White, 0, Global.centerImage(buttonImg), Global.NewVector(Vector2.One), SpriteEffects.None, 0);

                    textSize = Global.font.MeasureString(message[i]);
                    // Half the measured text size is the origin, centring the label on its button.
                    textSize /= 2;

                    spriteBatch.DrawString(Global.font, message[i], Global.NewVector(loc), Color.White, 0, textSize, Global.NewScale(0.85f), SpriteEffects.None, 0);

                    // Buttons are stacked by the blue button's height, so seven buttons span seven
                    // heights.
                    loc.Y += Global.blueButton.Height;
                }
            }

            #region master volume
            if (masterVolumeActive)
            {
                spriteBatch.Draw(Global.blackSquare,
                    Global.centerScreen + new Vector2(0.0f, -20.0f),
                    null,
                    Color.White,
                    0,
                    new Vector2(Global.blackSquare.Width / 2f, Global.blackSquare.Height / 2f),
                    new Vector2(2.0f, 0.25f),
                    SpriteEffects.None,
                    0);

                spriteBatch.Draw(Global.menuBox,
                    Global.centerScreen + new Vector2(0.0f, -20.0f),
                    null,
                    Color.White,
                    0,
                    new Vector2(Global.menuBox.Width / 2f, Global.menuBox.Height / 2f),
                    new Vector2(2.0f, 0.25f),
                    SpriteEffects.None,
                    0);

                // The slider value is shown as 0–99: 0.5 × 99 = 49.5, truncated to 49; 1.0 shows
                // 99.
                masterVolumeText = "Master volume level: " + String.Format("{0:00}", (int)(Global.masterVolume.UI_Value * 99.0f));
                masterVolumeTextOffset = Global.font.MeasureString(masterVolumeText);
                masterVolumeTextOffset /= 2.0f;
                spriteBatch.DrawString(Global.font,
                    masterVolumeText,
                    Global.centerScreen + new Vector2(0.0f, -30.0f),
                    Color.White, 0, masterVolumeTextOffset,
                    Vector2.One,
                    SpriteEffects.None,
                    0);

                Global.masterVolume.Draw();
            }
            #endregion

            // Overlays are drawn last in the immediate-mode batch, so they cover both the menu and
            // the volume panel.
            if (Global.instructionScreenActive)
                spriteBatch.Draw(showInstructionScreen.image,
                showInstructionScreen.position,
                showInstructionScreen.sourceRectangle,
                showInstructionScreen.color,
                showInstructionScreen.rotation,
                showInstructionScreen.origin,
                showInstructionScreen.scaleV,
                showInstructionScreen.spriteEffects,
                showInstructionScreen.layerdepth);

            if (Global.DialogueBoxScreenActive)
                spriteBatch.Draw(showDialogueBoxScreen.image,
                showDialogueBoxScreen.position,
                showDialogueBoxScreen.sourceRectangle,
                showDialogueBoxScreen.color,
                showDialogueBoxScreen.rotation,
                showDialogueBoxScreen.origin,
                showDialogueBoxScreen.scaleV,
                showDialogueBoxScreen.spriteEffects,
                showDialogueBoxScreen.layerdepth);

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
