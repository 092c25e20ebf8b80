/*
 * Exercises each reusable control and animation helper on the device of a started game. Every test
 * runs inside WithDevice. Input writes one frame's mouse and keyboard into XNA_Global after moving
 * the current states into the previous ones, so two Input calls in a row form a change that a
 * control can see across two Updates. Click builds on Input with a pressed frame then a released
 * frame. Pixels reads a texture back so the tests can check what was drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cops_N_Robbers.Tests
{
    /// <summary>
    /// The reusable controls and animation helpers, used as a caller uses them, on the game's own
    /// GraphicsDevice, with input put into XNA_Global's states as Game1 puts it there.
    /// </summary>
    public class UiTests
    {
        /// <summary>
        /// Total time is zero and elapsed time is 16 ms; every Update uses this frame unless a test
        /// builds its own GameTime.
        /// </summary>
        static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

        /// <summary>
        /// The using block disposes the started game when the test returns, and also when an
        /// assertion throws.
        /// </summary>
        static void WithDevice(Action test)
        {
            GameRunner.On(() => { using (GameRunner.Start()) test(); });
        }

        /// <summary>
        /// One frame's input, the last frame's becoming the previous one.
        /// </summary>
        static void Input(int x, int y, bool pressed, params Keys[] keys)
        {
            // Current states become the previous ones before they are overwritten, so consecutive
            // calls pair up as released-to-pressed or pressed-to-released.
            XNA_Global.msPrev = XNA_Global.ms;
            XNA_Global.kbsPrev = XNA_Global.kbs;
            // Only the left button can be down. The wheel value is 0 and the other buttons stay
            // released.
            XNA_Global.ms = new MouseState(x, y, 0, pressed ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            // These are the keys held this frame; an empty array means no key is down.
            XNA_Global.kbs = new KeyboardState(keys);
        }

        /// <summary>
        /// Two Updates at one point, the first with the left button down and the second with it up,
        /// so the control gets both the press and the release in order.
        /// </summary>
        static void Click(XNA_UI control, int x, int y)
        {
            Input(x, y, true);
            control.Update(frame, new Point(x, y));
            Input(x, y, false);
            control.Update(frame, new Point(x, y));
        }

        static Color[] Pixels(Texture2D texture)
        {
            // One Color per texel, row by row; GetData fills the buffer from the device.
            Color[] data = new Color[texture.Width * texture.Height];
            texture.GetData(data);
            return data;
        }

        [Fact]
        public void DraggingTheSliderSetsItsValueBetweenZeroAndOne()
        {
            WithDevice(() =>
            {
                // A 200 px bar with a 20 px knob: the knob's centre travels from 110 to 290.
                SliderBar slider = new SliderBar(Global.graphics, Global.spriteBatch);
                slider.Position = new Vector2(200, 100);
                // For x = 290 the value is (290 - 110) / 180 = 1, for 200 it is 0.5, and for 150
                // it is 40 / 180 ≈ 0.222. Since 105 lies left of 110, it clamps to 0.
                foreach (int x in new[] { 290, 200, 150, 105 })
                {
                    Input(x, 100, true);
                    slider.Update(frame, new Point(x, 100));
                    // Compared to three decimal places.
                    Assert.Equal(MathHelper.Clamp((x - 110) / 180f, 0, 1), slider.UI_Value, 3);
                }
                // Off the bar the press does nothing.
                Input(200, 150, true);
                slider.Update(frame, new Point(200, 150));
                // The value is still the 0 left by the press at 105, so the press at y = 150
                // changed nothing.
                Assert.Equal(0f, slider.UI_Value);
                // Setting 1.5 directly reads back as 1, so the setter clamps to the 0 to 1 range.
                slider.UI_Value = 1.5f;
                Assert.Equal(1f, slider.UI_Value);
            });
        }

        [Fact]
        public void ATextBoxShowsItsTextInItsAreaAndScrolls()
        {
            WithDevice(() =>
            {
                TextBox box = new TextBox(Global.graphics, Global.spriteBatch, Global.font);
                box.TextviewArea = new Vector2(100, 40);
                // Only the W has visible pixels. The trailing spaces make the line wider than the
                // 100 px view, which leaves room to scroll.
                box.UI_Value = "W                                        ";
                // At least one pixel with nonzero alpha means the W was drawn into the view.
                Assert.Contains(Pixels(box.RenderViewPort()), c => c.A > 0);
                // Scrolled to the far end, the W has gone out of view on the left.
                box.xScrollBarValue = 1f;
                Assert.DoesNotContain(Pixels(box.RenderViewPort()), c => c.A > 0);
            });
        }

        [Fact]
        public void AClickTogglesACheckBox()
        {
            WithDevice(() =>
            {
                CheckBox box = new CheckBox(Global.graphics, Global.spriteBatch);
                box.position = new Vector2(50, 50);
                // The box at (50, 50) reacts to clicks at (55, 45) and (50, 50) but not at (70,
                // 50). Its hit area therefore reaches 5 px from its position but not 20 px.
                Click(box, 55, 45);
                Assert.True(box.UI_Value);
                // MouseOver stays true after the release because the pointer never left the box.
                Assert.True(box.MouseOver);
                Click(box, 50, 50);
                Assert.False(box.UI_Value);
                Click(box, 70, 50);
                Assert.False(box.UI_Value);
            });
        }

        [Fact]
        public void ChoosingOneRadioButtonClearsTheOthers()
        {
            WithDevice(() =>
            {
                RadioButton radio = new RadioButton(Global.graphics, Global.spriteBatch);
                radio.addButton();
                radio.addButton();
                // After two addButton calls the buttons are indexed 0 to 2. They sit at x = 20, 60
                // and 100, all at y = 20. A click at 60 picks index 1 and a click at 100 picks
                // index 2.
                for (int i = 0; i < 3; i++)
                    radio.buttons[i].position = new Vector2(20 + 40 * i, 20);

                Click(radio, 60, 20);
                Assert.Equal(1, radio.UI_Value);
                Click(radio, 100, 20);
                Assert.Equal(2, radio.UI_Value);
                // Choosing index 2 after index 1 leaves only buttons[2] set.
                Assert.False(radio.buttons[0].UI_Value);
                Assert.False(radio.buttons[1].UI_Value);
                Assert.True(radio.buttons[2].UI_Value);
            });
        }

        [Fact]
        public void AComboBoxOpensOnAClickAndAClickOnAnOptionSelectsItAndCloses()
        {
            WithDevice(() =>
            {
                ComboBox combo = new ComboBox(Global.graphics, Global.spriteBatch, Global.font);
                combo.AddOption("slow");
                combo.AddOption("fast");
                combo.AddOption("faster");
                // A row is the box height plus 1 px, and the closed box is band 0. For a height of
                // 20, row = 21, second = 42 + 10 - 1 = 51 (band 2, index 1) and third = 63 + 10 -
                // 1 = 72 (band 3, index 2).
                int row = (int)combo.Size.Y + 1;
                int x = (int)combo.Size.X / 2, second = row * 2 + row / 2 - 1, third = row * 3 + row / 2 - 1;

                // Closed, the rows below are not there.
                Click(combo, x, second);
                // The click lands where the second option would be, but the list is closed, so the
                // selection stays 0.
                Assert.Equal(0, combo.UI_Value);
                // A click on the middle of the closed box opens the list.
                Click(combo, x, row / 2);
                Click(combo, x, second);
                // Band 2 below the box holds the option at index 1. Choosing it also closes the
                // list.
                Assert.Equal(1, combo.UI_Value);
                Click(combo, x, third);
                // The list closed on that choice, so a click where the third option was changes
                // nothing.
                Assert.Equal(1, combo.UI_Value);
            });
        }

        [Fact]
        public void AClickTurnsARegularButtonOnForItsDuration()
        {
            WithDevice(() =>
            {
                RegularButton button = new RegularButton(Global.graphics, Global.spriteBatch, Global.font);
                button.position = new Vector2(100, 100);
                RegularButton2 button2 = new RegularButton2(Global.graphics, Global.spriteBatch, Global.font);
                button2.position = new Vector2(105, 105);

                // Each button is pressed at (105, 105), which is inside both. It is then released
                // at (300, 300), which is outside both.
                foreach (XNA_UI b in new XNA_UI[] { button, button2 })
                {
                    Input(105, 105, true);
                    b.Update(frame, new Point(105, 105));
                    Input(300, 300, false);
                    b.Update(frame, new Point(300, 300));
                }
                // Releasing away from the button still leaves it on.
                Assert.True(button.UI_Value);
                Assert.True(button2.UI_Value);
                Assert.False(button.MouseOver);
                Assert.False(button2.MouseOver);

                // With 300 ms elapsed, both buttons turn off, and MouseOver becomes true because
                // the pointer is back over them with nothing pressed.
                GameTime later = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(300));
                button.Update(later, new Point(105, 105));
                button2.Update(later, new Point(105, 105));
                Assert.False(button.UI_Value);
                Assert.False(button2.UI_Value);
                Assert.True(button.MouseOver);
                Assert.True(button2.MouseOver);
            });
        }

        [Fact]
        public void AnInputBoxTakesTypingUpToItsLengthAndHandsTheLineOverOnEnter()
        {
            WithDevice(() =>
            {
                InputBox box = new InputBox(Global.graphics, Global.spriteBatch, Global.font);
                box.MaxStringLength = 4;
                // Each key gets one frame held and one frame with nothing held, so every press
                // arrives as a fresh change.
                Action<Keys[]> type = keys =>
                {
                    Input(0, 0, false, keys);
                    box.Update(frame, Point.Zero);
                    Input(0, 0, false);
                    box.Update(frame, Point.Zero);
                };
                foreach (Keys key in new[] { Keys.C, Keys.A, Keys.R })
                    type(new[] { key });
                Assert.Equal("car", box.Message);
                type(new[] { Keys.Back });
                Assert.Equal("ca", box.Message);
                // MaxStringLength is 4, so "cash" fills the box and the D1 press is dropped.
                foreach (Keys key in new[] { Keys.S, Keys.H, Keys.D1 })
                    type(new[] { key });
                Assert.Equal("cash", box.Message);

                // Enter sets HitEnter and clears Message. Output then returns the line and clears
                // HitEnter.
                type(new[] { Keys.Enter });
                Assert.True(box.HitEnter);
                Assert.Equal("", box.Message);
                Assert.Equal("cash", box.Output());
                Assert.False(box.HitEnter);

                // Left takes the last character back into the picker: a space as the picker's
                // blank, and a mark the picker has no place for as nothing.
                foreach (Keys key in new[] { Keys.A, Keys.Space, Keys.Left })
                    type(new[] { key });
                Assert.Equal("a", box.Message);
                // Typing a, Space, Left leaves the message at "a" and puts a space in the picker.
                Assert.Equal(" ", box.readLine.InputCharTemp);
                for (int i = 0; i < 10; i++)
                    type(new Keys[0]);
                foreach (Keys key in new[] { Keys.OemPeriod, Keys.Left })
                    type(new[] { key });
                Assert.Equal("a", box.Message);
                // A period followed by Left leaves "a" in Message and nothing in InputCharTemp.
                Assert.Equal("", box.readLine.InputCharTemp);
            });
        }

        [Fact]
        public void AnAnimationDrawsTheFrameAskedFor()
        {
            WithDevice(() =>
            {
                // Two 4 x 4 frames side by side: red, then green.
                Texture2D sheet = new Texture2D(Global.graphics.GraphicsDevice, 8, 4);
                Color[] data = new Color[32];
                // i % 8 is the column in the 8-wide sheet. Columns 0 to 3 are red and columns 4 to
                // 7 are lime.
                for (int i = 0; i < 32; i++) data[i] = i % 8 < 4 ? Color.Red : Color.Lime;
                sheet.SetData(data);
                Animation animation = new Animation(sheet, 4, 4, 1, 2);
                // With these arguments the animation reports the two frames of the sheet.
                Assert.Equal(2, animation.FrameCount());

                // The target is the size of one frame.
                RenderTarget2D target = new RenderTarget2D(Global.graphics.GraphicsDevice, 4, 4);
                Global.graphics.GraphicsDevice.SetRenderTarget(target);
                Global.graphics.GraphicsDevice.Clear(Color.Transparent);
                Global.spriteBatch.Begin();
                // Frame 1 is the lime one. Since every pixel of the target ends up lime, drawing
                // at (2, 2) centres the 4 x 4 frame on that point.
                animation.DrawFrame(Global.spriteBatch, 1, new Vector2(2, 2), SpriteEffects.None);
                Global.spriteBatch.End();
                // Drawing is switched back to the back buffer before the target is read.
                Global.graphics.GraphicsDevice.SetRenderTarget(null);

                Assert.All(Pixels(target), c => Assert.Equal(Color.Lime, c));
            });
        }

        [Fact]
        public void AnAnimationDriverLoopsPlaysBackAndForthAndStopsAtTheEnd()
        {
            WithDevice(() =>
            {
                // A blank 16 x 4 sheet of four 4 x 4 frames; only the frame indices are checked.
                Animation animation = new Animation(new Texture2D(Global.graphics.GraphicsDevice, 16, 4), 4, 4, 1, 4);
                AnimationDriver driver = new AnimationDriver(animation);
                Func<string> play = () =>
                {
                    string frames = "";
                    // Six 16 ms Updates, each followed by appending the current index.
                    for (int i = 0; i < 6; i++) { driver.Update(frame); frames += driver.GetFrameIndex(); }
                    return frames;
                };

                // Frames 1 to 3 with both flags false give 2, 3, 1 and then repeat.
                driver.AutoSwitchSetup(1, 3, 10, false, false);
                Assert.Equal("231231", play());
                // With both flags true the index climbs from 0 to 3 and then runs back down to 0.
                driver.AutoSwitchSetup(0, 3, 10, true, true);
                Assert.Equal("123210", play());
                // With only the last flag true the index climbs to 3 and stays there.
                driver.AutoSwitchSetup(0, 3, 10, false, true);
                Assert.Equal("123333", play());
            });
        }

        [Fact]
        public void Animate2DwithFormatStepsThroughTheFramesOfASheet()
        {
            WithDevice(() =>
            {
                Animate2DwithFormat sprite = new Animate2DwithFormat(Global.graphics, true);
                sprite.image = new Texture2D(Global.graphics.GraphicsDevice, 96, 32);
                sprite.FrameImageSize = new Vector2(32, 32);
                sprite.FrameGridSize = new Vector2(3, 1);
                sprite.endFrame = 2;
                sprite.playMode = AnimateState.PlayLooped;
                // Each Update gets 50 ms elapsed.
                GameTime step = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(50));

                string rectangles = "";
                // sourceRectangle.X moves by the 32 px frame width. It shows frames 1 and 2, wraps
                // to 0 after endFrame 2, then shows 1 again, giving "32 64 0 32 ".
                for (int i = 0; i < 4; i++) { sprite.Update(step); rectangles += sprite.sourceRectangle.X + " "; }
                Assert.Equal("32 64 0 32 ", rectangles);
                // Three frames come from the 3 x 1 grid.
                Assert.Equal(3, sprite.FrameCount);
            });
        }

        [Fact]
        public void TheEmptyScreenDrawsTheDefaultScreenIntoItsOwnTarget()
        {
            WithDevice(() =>
            {
                EmptyScreen screen = new EmptyScreen();
                screen.Initialize();
                screen.LoadContent();
                Texture2DwithFormat result = screen.Draw(frame);

                // The screen hands back its own render target and not the splash texture.
                Assert.IsType<RenderTarget2D>(result.image);
                Color[] pixels = Pixels(result.image);
                Color[] splash = Pixels(Global.defaultScreen.image);
                // Index 360 * 1280 + 640 is row 360, column 640 of a target 1280 pixels wide. That
                // pixel must match the first pixel of the splash.
                Assert.Equal(splash[0], pixels[360 * 1280 + 640]);
                // The splash is drawn at 0.8 x 0.6 of its size, centred: the corners stay clear.
                Assert.Equal(0, pixels[0].A);
            });
        }
    }
}
