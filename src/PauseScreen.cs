/*
 * Runs the in-game pause menu and renders it off-screen for the caller to draw. Update pauses and
 * unpauses by flipping Global.gameState[0] between None and Pause while Global.gameState[1] is
 * GamePlayScreen, using P, Escape or Start, lost window focus, or an unplugged controller. While
 * paused it moves a four-item selection, and a selection either unpauses, restarts, or opens the
 * instruction or dialogue sub-screen. While a sub-screen's flag is set, Update hands input to that
 * screen, and Draw draws the screen's output over the menu. The call order is the constructor,
 * then Initialize, then LoadContent, then Update and Draw each frame.
 */
using System.Linq;

#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using EasyStorage;
#endregion

namespace Cops_N_Robbers
{
    public class PauseScreen
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        ContentManager Content;

        /// <summary>
        /// The menu is drawn into this target instead of the back buffer. Its size and format are
        /// read once, from the back buffer at construction, and it has a 24-bit depth buffer.
        /// </summary>
        RenderTarget2D outputScreen;
        /// <summary>
        /// Wrapper handed back by Draw. Once Draw has run, its image is outputScreen.
        /// </summary>
        Texture2DwithFormat results;

        int numOfOptions;

        /// <summary>
        /// message and hiLiteColor are parallel arrays indexed by selectedItem. Draw tells which
        /// item is selected only by finding Color.Red in hiLiteColor.
        /// </summary>
        string[] message;
        Color[] hiLiteColor;
        int selectedItem;

        /// <summary>
        /// These hold the last output of each sub-screen's Draw. They are refreshed only on frames
        /// when that screen's active flag is set.
        /// </summary>
        Texture2DwithFormat showInstructionScreen;
        Texture2DwithFormat showDialogueBoxScreen;

        /// <summary>
        /// Reads graphics and content from Global, so those must be set before construction.
        /// Creates both sub-screens and stores them in Global, replacing any earlier instances
        /// there.
        /// </summary>
        public PauseScreen()
        {
            graphics = Global.graphics;
            Content = Global.content;

            outputScreen = new RenderTarget2D(graphics.GraphicsDevice,
                                              graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                                              graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                                              false,
                                              graphics.GraphicsDevice.PresentationParameters.BackBufferFormat,
                                              DepthFormat.Depth24);

            Global.instructionScreen = new InstructionScreen();
            Global.dialogueBoxScreen = new DialogueBoxScreen();
        }

        /// <summary>
        /// Must run before LoadContent, which writes labels into the message array created here.
        /// </summary>
        public void Initialize()
        {
            // Each wrapper's constructor allocates a 128x128 placeholder texture until a real
            // image is assigned.
            results = new Texture2DwithFormat(graphics, true);

            showInstructionScreen = new Texture2DwithFormat(graphics, true);
            showDialogueBoxScreen = new Texture2DwithFormat(graphics, true);
            
            Global.instructionScreen.Initialize();
            Global.dialogueBoxScreen.Initialize();

            // The count must match the four labels in LoadContent and cases 0 to 3 of the
            // selection switch in Update.
            numOfOptions = 4;
            message = new string[numOfOptions];
            hiLiteColor = new Color[numOfOptions];

            for (int i = 0; i < numOfOptions; i++)
            {
                message[i] = "";
                hiLiteColor[i] = Color.White;
            }

            selectedItem = 0;
        }

        /// <summary>
        /// Draw uses spriteBatch, so LoadContent must run before the first Draw.
        /// </summary>
        public void LoadContent()
        {
            spriteBatch = Global.spriteBatch;

            Global.instructionScreen.LoadContent();
            Global.dialogueBoxScreen.LoadContent();
            
            message[0] = "Resume";
            message[1] = "Instructions";
            message[2] = "Restart";
            message[3] = "Exit";
        }

        public void UnloadContent()
        {
            Global.instructionScreen.UnloadContent();
            Global.dialogueBoxScreen.UnloadContent();
        }

        /// <summary>
        /// The order matters. Sub-screens come first, then the pause toggle, then focus loss, then
        /// controller checks, and menu navigation runs last, only when the state is Pause.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            #region If Instruction Screen is active then update
            // While a sub-screen is active, every check below is skipped, including the P toggle,
            // focus loss and unplugged controllers. The sub-screen itself must clear its flag to
            // give control back.
            if (Global.instructionScreenActive)
            {
                Global.instructionScreen.Update(gameTime);
                return;
            }
            #endregion
            else if (Global.DialogueBoxScreenActive)
            {
                Global.dialogueBoxScreen.Update(gameTime);
                return;
            }

            #region Check for exit from Pause
            // The toggle applies only when gameplay is the underlying screen. Other values of
            // gameState[0] are left alone.
            if ((Global.gameState[0] == GameState.None || Global.gameState[0] == GameState.Pause) && Global.gameState[1] == GameState.GamePlayScreen)
            {
                if (XNA_Global.keyHitOnce(Keys.P) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Start) || XNA_Global.keyHitOnce(Keys.Escape))
                {   // play menu sound
                    // A new sound instance is made on each press. Volume is clamped to 0 to 1; for
                    // example, 0.8 times a master value of 1.5 gives 1.2, which becomes 1.0.
                    Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                    Global.menuSelect_sfx_inst.Play();
                    Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                    switch (Global.gameState[0])
                    {
                        case GameState.None:
                            Global.gameState[0] = GameState.Pause;
                            break;
                        case GameState.Pause:
                            Global.gameState[0] = GameState.None;
                            break;
                    }
                }
            }
            #endregion

            #region If the window loses focus Pause
            if ((Global.gameState[0] == GameState.None || Global.gameState[0] == GameState.Pause) && Global.gameState[1] == GameState.GamePlayScreen)
            {   // if the window lost focus then Pause
                // This runs after the toggle. An unpause pressed on a frame when the window is
                // inactive is undone in the same frame, so the game stays paused until focus
                // returns.
                if (!Global.windowActive)
                    Global.gameState[0] = GameState.Pause;
            }
            #endregion

            #region Check if user has unplugged a controller
            // A controller counts as unplugged when Global.controllerWasActive[i] is true and the
            // pad now reports not connected. The flags are rebuilt every frame.
            bool[] disconnected = new bool[4];

            for (int i = 0; i < 4; i++)
            {
                Global.activeControllers[i] = XNA_Global.isControllerActive(i);

                if (Global.controllerWasActive[i] && !Global.activeControllers[i])
                {   // controller has been disconnected
                    disconnected[i] = true;
                }

                // If game is in the middle of playing then Pause to give user chance to plug controller back in
                if ((Global.gameState[0] == GameState.None || Global.gameState[0] == GameState.Pause) && Global.gameState[1] == GameState.GamePlayScreen && disconnected[i])
                    Global.gameState[0] = GameState.Pause;
            }
            #endregion

            // Resetting to 0 whenever the game is not paused makes the next pause open with Resume
            // selected.
            if (Global.gameState[0] != GameState.Pause)
            {   // Reset the varibles when not using the Pause
                selectedItem = 0;

                return;
            }
            else
            {
                #region Check for controll selection change
                // The thumbstick counts only when it crosses 0.2 this frame. For example, a
                // previous Y of 0.1 and a current Y of 0.5 moves up once, while holding at 0.5
                // does not repeat.
                if (XNA_Global.keyHitOnce(Keys.Up) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadUp) || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y > 0.2f && (XNA_Global.gpsPrev.ThumbSticks.Left.Y <= 0.2f)))
                {
                    Global.menuUp_sfx_inst = Global.menuUp_sfx.CreateInstance();
                    Global.menuUp_sfx_inst.Play();
                    Global.menuUp_sfx_inst.Volume = MathHelper.Clamp(Global.menuUp_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                    selectedItem--;
                }

                if (XNA_Global.keyHitOnce(Keys.Down) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.DPadDown) || (XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.ThumbSticks.Left.Y < -0.2f && (XNA_Global.gpsPrev.ThumbSticks.Left.Y >= -0.2f)))
                {
                    Global.menuDown_sfx_inst = Global.menuDown_sfx.CreateInstance();
                    Global.menuDown_sfx_inst.Play();
                    Global.menuDown_sfx_inst.Volume = MathHelper.Clamp(Global.menuDown_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                    selectedItem++;
                }

                // C# % keeps the sign of a negative number, so -1 is wrapped to the last index (3)
                // by hand first. Stepping past the end, 4 % 4 gives 0.
                if (selectedItem < 0)
                    selectedItem = hiLiteColor.Length - 1;

                selectedItem %= hiLiteColor.Length;
                #endregion

                #region Check if user is cancelling the pause
                // Back closes the pause directly, without going through the Resume item. Escape is
                // left to the toggle above, so the press that paused does not also unpause.
                if (XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.Back))
                {   // take away the pause
                    // Copying the current keyboard and pad states into the previous ones makes
                    // every hit-once check false for the rest of this frame. That stops a Space or
                    // A pressed on the same frame from also selecting an item.
                    Global.gameState[0] = GameState.None;
                    selectedItem = 0;
                    XNA_Global.kbsPrev = XNA_Global.kbs;
                    XNA_Global.gpsPrev = XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState;
                }
                #endregion

                #region Check for button selection
                // Space or A acts on the item that is selected after this frame's up/down move.
                if (XNA_Global.keyHitOnce(Keys.Space) || XNA_Global.controllers[(int)XNA_Global.masterIndex].buttonHitOnce(Buttons.A))
                {
                    Global.menuSelect_sfx_inst = Global.menuSelect_sfx.CreateInstance();
                    Global.menuSelect_sfx_inst.Play();
                    Global.menuSelect_sfx_inst.Volume = MathHelper.Clamp(Global.menuSelect_volume * Global.masterVolume.UI_Value, 0.0f, 1.0f);

                    switch (selectedItem)
                    {
                        // Resume clears the input edges in the same way as the Back button.
                        case 0:
                            Global.gameState[0] = GameState.None;
                            XNA_Global.kbsPrev = XNA_Global.kbs;
                            XNA_Global.gpsPrev = XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState;
                            selectedItem = 0;
                            break;
                        case 1:
                            // The next Update sees instructionScreenActive and forwards to that
                            // screen instead of running this menu.
                            Global.instructionScreen.fadeIn = true;
                            Global.instructionScreenActive = true;
                            selectedItem = 0;
                            break;
                        case 2:
                            // The restart itself is left to whatever reads gamePlayScreenReset.
                            // Here the code only unpauses and clears gameOver.
                            Global.gamePlayScreenReset = true;
                            Global.gameState[0] = GameState.None;
                            Global.gameOver = false;
                            selectedItem = 0;
                            break;
                        case 3:
                            // Exit does not leave directly. It opens the dialogue box, which takes
                            // over Update while its flag is set.
                            Global.dialogueBoxScreen.fadeIn = true;
                            Global.DialogueBoxScreenActive = true;
                            selectedItem = 0;
                            break;
                    }
                }
                #endregion

                #region Update Hilite

                // Set normal color
                for (int i = 0; i < hiLiteColor.Length; i++)
                    hiLiteColor[i] = Color.White;

                // Set menu item that we are selecting to Red
                hiLiteColor[selectedItem] = Color.Red;
                #endregion
            }
        }

        /// <summary>
        /// Sub-screens are drawn first, before outputScreen is bound, so their finished images can
        /// be drawn into this frame's menu.
        /// </summary>
        public Texture2DwithFormat Draw(GameTime gameTime)
        {
            // update the values of the Instruction Screen
            if (Global.instructionScreenActive)
                showInstructionScreen = Global.instructionScreen.Draw(gameTime);

            if (Global.DialogueBoxScreenActive)
                showDialogueBoxScreen = Global.dialogueBoxScreen.Draw(gameTime);

            #region Setup DEPTH for image layers
            graphics.GraphicsDevice.SetRenderTarget(outputScreen);

            // A new DepthStencilState is created on every call and left set on the device after
            // Draw returns.
            DepthStencilState dss = new DepthStencilState();
            dss.DepthBufferEnable = true;
            graphics.GraphicsDevice.DepthStencilState = dss;

            // Only the colour is cleared, to fully transparent black, so anything not drawn below
            // lets the scene behind show through.
            graphics.GraphicsDevice.Clear(ClearOptions.Target, new Color(0, 0, 0, 0), 0, 0);
            #endregion

            spriteBatch.Begin();

            // The black backing square and then the menu box are centred on screen and stretched
            // 1.1 times vertically.
            spriteBatch.Draw(Global.blackSquare,
                             Global.centerScreen,
                             null,
                             Color.White,
                             0,
                             Global.centerImage(Global.blackSquare),
                             new Vector2(1, 1.1f),
                             SpriteEffects.None,
                             0);

            spriteBatch.Draw(Global.menuBox,
                             Global.centerScreen,
                             null,
                             Color.White,
                             0,
                             Global.centerImage(Global.menuBox),
                             new Vector2(1, 1.1f),
                             SpriteEffects.None,
                             0);


            Vector2 stringOrigin;

            // draw menu items

            Vector2 buttonLocation = Global.centerScreen;
            // The title's centre starts 2.5 line heights above the screen centre.
            buttonLocation.Y -= Global.font.LineSpacing * 2.5f;

            // main PAUSED Text
            string paused = "Paused";
            // Using half the measured size as the origin centres the text on buttonLocation before
            // it is scaled by 1.5.
            stringOrigin = Global.font.MeasureString(paused);
            stringOrigin /= 2;
            spriteBatch.DrawString(Global.font,
                                   paused,
                                   buttonLocation,
                                   Color.White,
                                   0,
                                   stringOrigin,
                                   1.5f,
                                   SpriteEffects.None,
                                   0);

            // The cursor steps down 1.5 lines minus 25 pixels for the level line.
            buttonLocation.Y += Global.font.LineSpacing * 1.5f - 25;

            // Draw level number
            string levelText = "Level: " + Global.gamePlayScreen.levelNum;
            stringOrigin = Global.font.MeasureString(levelText);
            stringOrigin /= 2;
            spriteBatch.DrawString(Global.font,
                                    levelText,
                                    buttonLocation,
                                    Color.White,
                                    0,
                                    stringOrigin,
                                    0.9f,
                                    SpriteEffects.None,
                                    0);

            buttonLocation.Y += Global.font.LineSpacing * 0.9f;


            // Each label is centred on its button. The cursor then advances by the blue button's
            // height, so a red button of a different height would not change the spacing.
            for (int i = 0; i < numOfOptions; i++)
            {
                Texture2D currButton = Global.blueButton;

                if (hiLiteColor[i] == Color.Red)
                    currButton = Global.redButton;

                spriteBatch.Draw(currButton,
                                 buttonLocation,
                                 null,
                                 Color.White,
                                 0,
                                 Global.centerImage(currButton),
                                 Vector2.One,
                                 SpriteEffects.None,
                                 0);

                stringOrigin = Global.font.MeasureString(message[i]);
                stringOrigin /= 2;
                spriteBatch.DrawString(Global.font,
                                        message[i],
                                        buttonLocation,
                                        Color.White,
                                        0,
                                        stringOrigin,
                                        0.9f,
                                        SpriteEffects.None,
                                        0);

                buttonLocation.Y += Global.blueButton.Height;
            }

            // Draw Instruction and DialogueBox Screen if active                      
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

            // Binding null restores the back buffer. This must happen before the centring below,
            // which reads the device viewport.
            graphics.GraphicsDevice.SetRenderTarget(null);

            // Setting image resets displayArea and sourceRectangle to the render target's size.
            // Because Texture2DwithFormat is a struct, the caller gets a copy.
            results.image = outputScreen;
            results.setPositionToCenterScreen();
            results.setOriginToCenterImage();

            return results;
        }
    }
}
