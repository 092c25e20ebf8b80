/*
 * Collects one line of text from either the keyboard or a directional character picker, and draws
 * it with a cursor. Update appends typed characters through CheckUpperCase or CheckLowerCase and
 * handles Space and a repeating Backspace. It then calls HandleDirInput, where Up and Down move
 * inputChar through the picker alphabet, Shift or gamepad Y toggles case, Right appends the
 * pending character, and Left deletes the last character and loads it back into the picker. A
 * single timer field throttles Backspace and every directional action. Enter copies the line plus
 * any pending picker character into Prev_inputLine and sets HitEnter; callers read the result with
 * Output, which clears the flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input.Touch;

namespace Cops_N_Robbers
{
    public class XNA_ReadLine : XNA_UI
    {
        SpriteBatch spriteBatch;
        KeyboardState keyboardState;
        KeyboardState keyboardState_prev;
        /// <summary>
        /// Read only for its left thumbstick. This class never assigns it, so the owner must store
        /// the current pad state before Update for stick input to have any effect.
        /// </summary>
        public GamePadState gps;
        public GamePadState gps_prev;
        public bool gps_isActive;

        SpriteFont font;
        public Vector2 position;
        public Color textColor;

        /// <summary>
        /// Committed text. The picker's pending character is kept separately in inputCharTemp and
        /// joins inputLine only on Right, or in the Enter snapshot.
        /// </summary>
        string inputLine = "";
        string prev_inputLine = "";
        public string InputLine
        {
            get { return inputLine; }
            set { inputLine = value; }
        }
        public string Prev_inputLine
        {
            get { return prev_inputLine; }
            set { prev_inputLine = value; }
        }

        /// <summary>
        /// Set by Enter and cleared only by Output or Reset, so it stays true across updates until
        /// the caller consumes the line.
        /// </summary>
        bool hitEnter = false;
        public bool HitEnter
        {
            get { return hitEnter; }
        }
        /// <summary>
        /// Milliseconds left before another throttled action may run. Backspace sets 80 and
        /// directional actions set 150; each action is guarded by timer == 0, and Update counts the
        /// value down to 0.
        /// </summary>
        float timer;

        /// <summary>
        /// These filters apply to keyboard typing only. allowAlphaLower gates unshifted letters,
        /// allowAlphaUpper picks upper or lower case for shifted letters, allowNumeric gates
        /// unshifted digits, and allowSpecialChars gates punctuation and shifted digit symbols. The
        /// directional picker ignores all four.
        /// </summary>
        public bool allowAlphaLower;
        public bool allowAlphaUpper;
        public bool allowNumeric;
        public bool allowSpecialChars;

        /// <summary>
        /// Gates only the Space key; the picker can still produce a space at index 0.
        /// </summary>
        public bool allowWhiteSpace;

        public bool mouseOver;
        /// <summary>
        /// Typing stops once inputLine reaches this length. The picker stops one short, appending
        /// only while the length is below maxStringLength - 1.
        /// </summary>
        public int maxStringLength;

        /// <summary>
        /// Picker index: -1 means nothing is pending, and 0 to 36 follow the order handled by the
        /// switch in HandleDirInput.
        /// </summary>
        public int inputChar;
        private string inputCharTemp;
        public string InputCharTemp
        {
            get { return inputCharTemp; }
        }
        /// <summary>
        /// Case toggle for picker letters only. Digits and the space ignore it, and keyboard typing
        /// uses the Shift key state instead.
        /// </summary>
        bool uppercase;

        public XNA_ReadLine(SpriteBatch sb, SpriteFont setfont)
        {
            spriteBatch = sb;
            font = setfont;
     
            textColor = Color.White;

            position = Vector2.Zero;
            timer = 0;

            allowAlphaLower = true;
            allowAlphaUpper = true;
            allowNumeric = true;
            allowSpecialChars = true;

            allowWhiteSpace = true;

            maxStringLength = 255;

            inputLine = "";
            prev_inputLine = "";
            inputChar = -1;
            uppercase = false;
        }


        public void Update(GameTime gameTime, Point mousePos)
        {
            // Keyboard state comes from XNA_Global.kbs rather than from polling the keyboard here,
            // so it is only as current as that shared value.
            keyboardState = XNA_Global.kbs;

            // Records whether this update changed inputLine by typing, Space or Backspace. If it
            // did, the picker is cleared below so typing and picking do not mix.
            bool checkerline = false;
            // Typing is skipped entirely once the limit is reached, but Backspace below still
            // works.
            if (inputLine.Length < maxStringLength)
            {
                // With Shift held, only CheckUpperCase runs, so the digit row yields symbols and
                // never digits.
                if (keyboardState.IsKeyDown(Keys.LeftShift) || keyboardState.IsKeyDown(Keys.RightShift))
                    checkerline = CheckUpperCase();
                else
                    checkerline = CheckLowerCase();
                if (allowWhiteSpace)
                {
                    if (XNA_Global.keyHitOnce(Keys.Space))
                    {
                        inputLine += " ";
                        checkerline = true;
                    }
                }
            }
            if (keyboardState.IsKeyDown(Keys.Back) && inputLine.Length > 0)
            {
                // Holding Backspace deletes one character, then waits for timer to get back to 0.
                // At about 16.7 ms per update, the same update brings 80 down to 63.3, then 46.7,
                // 30 and 13.3, and the fifth update goes negative and is clamped to 0. The next
                // deletion therefore comes on the sixth update.
                if (timer == 0)
                {
                    inputLine = inputLine.Substring(0, inputLine.Length - 1);
                    timer = 80;
                    checkerline = true;
                }
            }

            // The countdown runs before HandleDirInput, so a directional action can fire in the
            // same update in which the timer reaches 0.
            timer = timer - (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (timer < 0)
                timer = 0;

            if (checkerline)
            {
                inputChar = -1;
                inputCharTemp = "";
            }
            // Runs after the typed-input handling, so on an update where something was typed the
            // picker is already back at -1 and shows nothing pending.
            HandleDirInput();

            // The snapshot includes the pending picker character, so a character chosen with Up or
            // Down but not committed with Right is still submitted. Enter is checked regardless of
            // maxStringLength.
            if (XNA_Global.keyHitOnce(Keys.Enter))
            {
                prev_inputLine = inputLine + inputCharTemp;
                inputLine = "";
                hitEnter = true;
                inputChar = -1;
            }
            keyboardState_prev = keyboardState;
        }

        public void HandleDirInput()
        {
            float timerconstant = 150f;
            // Left deletes the last character and, if it is a space, letter or digit, moves the
            // picker onto it so it can be changed and committed again with Right. For example,
            // "cat" becomes "ca" with inputChar 20, the 't'. Other characters leave inputChar
            // unchanged.
            if (timer == 0 && inputLine.Length > 0 && (XNA_Global.kbs.IsKeyDown(Keys.Left) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadLeft) || gps.ThumbSticks.Left.X < -0.2f))
            {
                int tempNum = -1;
                // The picker's own order: 0 is the space, 1 to 26 the letters, 27 to 36 the digits.
                if (inputLine.Length > 0)
                    tempNum = " abcdefghijklmnopqrstuvwxyz0123456789".IndexOf(inputLine.ToLower()[inputLine.Length - 1]);
                // Lowercasing first means 'T' also maps to 20. The case shown afterwards depends
                // on the uppercase flag, not on the deleted character.
                if (tempNum > -1)
                    inputChar = tempNum;

                inputLine = inputLine.Substring(0, inputLine.Length - 1);
                timer = timerconstant;
            }
            // When the line is full, everything after this is skipped: Up, Down, case toggling and
            // the pending-character refresh. Left above still runs so the line can shrink.
            if (inputLine.Length >= maxStringLength)
                return;

            // Each branch from here on sets timer, so at most one of toggle, Up, Down and Right
            // runs per call, checked in that order. While Shift or Y is held, the toggle wins
            // every time the timer reaches 0, flipping case every 150 ms.
            if (timer == 0 && (XNA_Global.kbs.IsKeyDown(Keys.LeftShift) || XNA_Global.kbs.IsKeyDown(Keys.RightShift) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.Y)))
            {
                uppercase = !uppercase;
                timer = timerconstant;
            }

            // Up decreases the index toward the space; Down increases it toward the digits. A
            // thumbstick push beyond 0.2 counts as a press.
            if (timer == 0 && (XNA_Global.kbs.IsKeyDown(Keys.Up) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadUp) || gps.ThumbSticks.Left.Y > 0.2f))
            {
                inputChar--;
                timer = timerconstant;
            }
            if (timer == 0 && (XNA_Global.kbs.IsKeyDown(Keys.Down) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadDown) || gps.ThumbSticks.Left.Y < -0.2f))
            {
                inputChar++;
                timer = timerconstant;
            }

            // Clamped rather than wrapped: Up from -1 stays at -1, and Down from 36 stays on '9'.
            inputChar = (int)MathHelper.Clamp(inputChar, -1, 36);
            // Rebuilt on every call from inputChar and uppercase, so toggling case changes the
            // pending letter at once. An index of -1 yields an empty string, and digits and the
            // space ignore the case flag.
            switch (inputChar)
            {
                case -1:
                    inputCharTemp = "";
                    break;
                case 0:
                    inputCharTemp = " ";
                    break;
                case 1:
                    inputCharTemp = "a";
                    if (uppercase)
                        inputCharTemp = "A";
                    break;
                case 2:
                    inputCharTemp = "b";
                    if (uppercase)
                        inputCharTemp = "B";
                    break;
                case 3:
                    inputCharTemp = "c";
                    if (uppercase)
                        inputCharTemp = "C";
                    break;
                case 4:
                    inputCharTemp = "d";
                    if (uppercase)
                        inputCharTemp = "D";
                    break;
                case 5:
                    inputCharTemp = "e";
                    if (uppercase)
                        inputCharTemp = "E";
                    break;
                case 6:
                    inputCharTemp = "f";
                    if (uppercase)
                        inputCharTemp = "F";
                    break;
                case 7:
                    inputCharTemp = "g";
                    if (uppercase)
                        inputCharTemp = "G";
                    break;
                case 8:
                    inputCharTemp = "h";
                    if (uppercase)
                        inputCharTemp = "H";
                    break;
                case 9:
                    inputCharTemp = "i";
                    if (uppercase)
                        inputCharTemp = "I";
                    break;
                case 10:
                    inputCharTemp = "j";
                    if (uppercase)
                        inputCharTemp = "J";
                    break;
                case 11:
                    inputCharTemp = "k";
                    if (uppercase)
                        inputCharTemp = "K";
                    break;
                case 12:
                    inputCharTemp = "l";
                    if (uppercase)
                        inputCharTemp = "L";
                    break;
                case 13:
                    inputCharTemp = "m";
                    if (uppercase)
                        inputCharTemp = "M";
                    break;
                case 14:
                    inputCharTemp = "n";
                    if (uppercase)
                        inputCharTemp = "N";
                    break;
                case 15:
                    inputCharTemp = "o";
                    if (uppercase)
                        inputCharTemp = "O";
                    break;
                case 16:
                    inputCharTemp = "p";
                    if (uppercase)
                        inputCharTemp = "P";
                    break;
                case 17:
                    inputCharTemp = "q";
                    if (uppercase)
                        inputCharTemp = "Q";
                    break;
                case 18:
                    inputCharTemp = "r";
                    if (uppercase)
                        inputCharTemp = "R";
                    break;
                case 19:
                    inputCharTemp = "s";
                    if (uppercase)
                        inputCharTemp = "S";
                    break;
                case 20:
                    inputCharTemp = "t";
                    if (uppercase)
                        inputCharTemp = "T";
                    break;
                case 21:
                    inputCharTemp = "u";
                    if (uppercase)
                        inputCharTemp = "U";
                    break;
                case 22:
                    inputCharTemp = "v";
                    if (uppercase)
                        inputCharTemp = "V";
                    break;
                case 23:
                    inputCharTemp = "w";
                    if (uppercase)
                        inputCharTemp = "W";
                    break;
                case 24:
                    inputCharTemp = "x";
                    if (uppercase)
                        inputCharTemp = "X";
                    break;
                case 25:
                    inputCharTemp = "y";
                    if (uppercase)
                        inputCharTemp = "Y";
                    break;
                case 26:
                    inputCharTemp = "z";
                    if (uppercase)
                        inputCharTemp = "Z";
                    break;
                case 27:
                    inputCharTemp = "0";
                    break;
                case 28:
                    inputCharTemp = "1";
                    break;
                case 29:
                    inputCharTemp = "2";
                    break;
                case 30:
                    inputCharTemp = "3";
                    break;
                case 31:
                    inputCharTemp = "4";
                    break;
                case 32:
                    inputCharTemp = "5";
                    break;
                case 33:
                    inputCharTemp = "6";
                    break;
                case 34:
                    inputCharTemp = "7";
                    break;
                case 35:
                    inputCharTemp = "8";
                    break;
                case 36:
                    inputCharTemp = "9";
                    break;
                default:
                    inputCharTemp = "";
                    break;
            }

            // Right commits the pending character, which stays pending afterwards; holding Right
            // on 'a' therefore adds another 'a' every 150 ms. With inputChar -1 it appends nothing
            // but still starts the wait. With the default limit of 255, the picker can build at
            // most 254 characters.
            if (timer == 0 && inputLine.Length < maxStringLength - 1 && (XNA_Global.kbs.IsKeyDown(Keys.Right) || XNA_Global.controllers[(int)XNA_Global.masterIndex].gamePadState.IsButtonDown(Buttons.DPadRight) || gps.ThumbSticks.Left.X > 0.2f))
            {
                inputLine += inputCharTemp;
                timer = timerconstant;
            }
        }

        public void Reset()
        {
            // Clears both lines and the Enter flag, but leaves inputChar, inputCharTemp and the
            // case toggle as they were.
            inputLine = "";
            prev_inputLine = "";
            hitEnter = false;
        }

        public string Output()
        {
            // Consumes a submitted line by clearing HitEnter so it is not reported twice.
            // Prev_inputLine keeps the returned value until the next Enter or Reset.
            hitEnter = false;
            return Prev_inputLine;
        }

        public bool CheckUpperCase()
        {
            // Each key is tested separately with keyHitOnce. Several keys reported in one update
            // are all appended in this fixed order (letters A to Z, then symbols), not in press
            // order.
            bool added = false;
            int sizecheck = inputLine.Length;
            // Letters ignore allowAlphaLower here. With allowAlphaUpper off, Shift plus a letter
            // still types the lowercase letter.
            if (XNA_Global.keyHitOnce(Keys.A))
                if (allowAlphaUpper)
                    inputLine += "A";
                else
                    inputLine += "a";
            if (XNA_Global.keyHitOnce(Keys.B))
                if (allowAlphaUpper)
                    inputLine += "B";
                else
                    inputLine += "b";
            if (XNA_Global.keyHitOnce(Keys.C))
                if (allowAlphaUpper)
                    inputLine += "C";
                else
                    inputLine += "c";
            if (XNA_Global.keyHitOnce(Keys.D))
                if (allowAlphaUpper)
                    inputLine += "D";
                else
                    inputLine += "d";
            if (XNA_Global.keyHitOnce(Keys.E))
                if (allowAlphaUpper)
                    inputLine += "E";
                else
                    inputLine += "e";
            if (XNA_Global.keyHitOnce(Keys.F))
                if (allowAlphaUpper)
                    inputLine += "F";
                else
                    inputLine += "f";
            if (XNA_Global.keyHitOnce(Keys.G))
                if (allowAlphaUpper)
                    inputLine += "G";
                else
                    inputLine += "g";
            if (XNA_Global.keyHitOnce(Keys.H))
                if (allowAlphaUpper)
                    inputLine += "H";
                else
                    inputLine += "h";
            if (XNA_Global.keyHitOnce(Keys.I))
                if (allowAlphaUpper)
                    inputLine += "I";
                else
                    inputLine += "i";
            if (XNA_Global.keyHitOnce(Keys.J))
                if (allowAlphaUpper)
                    inputLine += "J";
                else
                    inputLine += "j";
            if (XNA_Global.keyHitOnce(Keys.K))
                if (allowAlphaUpper)
                    inputLine += "K";
                else
                    inputLine += "k";
            if (XNA_Global.keyHitOnce(Keys.L))
                if (allowAlphaUpper)
                    inputLine += "L";
                else
                    inputLine += "l";
            if (XNA_Global.keyHitOnce(Keys.M))
                if (allowAlphaUpper)
                    inputLine += "M";
                else
                    inputLine += "m";
            if (XNA_Global.keyHitOnce(Keys.N))
                if (allowAlphaUpper)
                    inputLine += "N";
                else
                    inputLine += "n";
            if (XNA_Global.keyHitOnce(Keys.O))
                if (allowAlphaUpper)
                    inputLine += "O";
                else
                    inputLine += "o";
            if (XNA_Global.keyHitOnce(Keys.P))
                if (allowAlphaUpper)
                    inputLine += "P";
                else
                    inputLine += "p";
            if (XNA_Global.keyHitOnce(Keys.Q))
                if (allowAlphaUpper)
                    inputLine += "Q";
                else
                    inputLine += "q";
            if (XNA_Global.keyHitOnce(Keys.R))
                if (allowAlphaUpper)
                    inputLine += "R";
                else
                    inputLine += "r";
            if (XNA_Global.keyHitOnce(Keys.S))
                if (allowAlphaUpper)
                    inputLine += "S";
                else
                    inputLine += "s";
            if (XNA_Global.keyHitOnce(Keys.T))
                if (allowAlphaUpper)
                    inputLine += "T";
                else
                    inputLine += "t";
            if (XNA_Global.keyHitOnce(Keys.U))
                if (allowAlphaUpper)
                    inputLine += "U";
                else
                    inputLine += "u";
            if (XNA_Global.keyHitOnce(Keys.V))
                if (allowAlphaUpper)
                    inputLine += "V";
                else
                    inputLine += "v";
            if (XNA_Global.keyHitOnce(Keys.W))
                if (allowAlphaUpper)
                    inputLine += "W";
                else
                    inputLine += "w";
            if (XNA_Global.keyHitOnce(Keys.X))
                if (allowAlphaUpper)
                    inputLine += "X";
                else
                    inputLine += "x";
            if (XNA_Global.keyHitOnce(Keys.Y))
                if (allowAlphaUpper)
                    inputLine += "Y";
                else
                    inputLine += "y";
            if (XNA_Global.keyHitOnce(Keys.Z))
                if (allowAlphaUpper)
                    inputLine += "Z";
                else
                    inputLine += "z";
            // The shifted digit row and punctuation keys map to US-layout symbols. They need
            // allowSpecialChars, and allowNumeric plays no part while Shift is held.
            if (allowSpecialChars)
            {
                if (XNA_Global.keyHitOnce(Keys.D1))
                    inputLine += "!";
                if (XNA_Global.keyHitOnce(Keys.D2))
                    inputLine += "@";
                if (XNA_Global.keyHitOnce(Keys.D3))
                    inputLine += "#";
                if (XNA_Global.keyHitOnce(Keys.D4))
                    inputLine += "$";
                if (XNA_Global.keyHitOnce(Keys.D5))
                    inputLine += "%";
                if (XNA_Global.keyHitOnce(Keys.D6))
                    inputLine += "^";
                if (XNA_Global.keyHitOnce(Keys.D7))
                    inputLine += "&";
                if (XNA_Global.keyHitOnce(Keys.D8))
                    inputLine += "*";
                if (XNA_Global.keyHitOnce(Keys.D9))
                    inputLine += "(";
                if (XNA_Global.keyHitOnce(Keys.D0))
                    inputLine += ")";
                if (XNA_Global.keyHitOnce(Keys.OemMinus))
                    inputLine += "_";
                if (XNA_Global.keyHitOnce(Keys.OemPlus))
                    inputLine += "+";
                if (XNA_Global.keyHitOnce(Keys.OemComma))
                    inputLine += "<";
                if (XNA_Global.keyHitOnce(Keys.OemPeriod))
                    inputLine += ">";
                if (XNA_Global.keyHitOnce(Keys.OemSemicolon))
                    inputLine += ":";
                if (XNA_Global.keyHitOnce(Keys.OemQuotes))
                    inputLine += "\"";
                if (XNA_Global.keyHitOnce(Keys.OemQuestion))
                    inputLine += "?";
                if (XNA_Global.keyHitOnce(Keys.OemOpenBrackets))
                    inputLine += "{";
                if (XNA_Global.keyHitOnce(Keys.OemCloseBrackets))
                    inputLine += "}";
                if (XNA_Global.keyHitOnce(Keys.OemPipe))
                    inputLine += "|";
                if (XNA_Global.keyHitOnce(Keys.OemTilde))
                    inputLine += "~";
            }

            // Comparing lengths tells Update whether anything was typed, without tracking each
            // branch; Update uses this to clear the picker.
            if ((sizecheck != inputLine.Length))
                added = true;
            return added;
        }

        public bool CheckLowerCase()
        {
            bool added = false;
            int sizecheck = inputLine.Length;
            // Unshifted typing gives each character class its own flag. For example, allowNumeric
            // false with allowSpecialChars true still lets '-' and '=' through.
            if (allowAlphaLower)
            {
                if (XNA_Global.keyHitOnce(Keys.A))
                    inputLine += "a";
                if (XNA_Global.keyHitOnce(Keys.B))
                    inputLine += "b";
                if (XNA_Global.keyHitOnce(Keys.C))
                    inputLine += "c";
                if (XNA_Global.keyHitOnce(Keys.D))
                    inputLine += "d";
                if (XNA_Global.keyHitOnce(Keys.E))
                    inputLine += "e";
                if (XNA_Global.keyHitOnce(Keys.F))
                    inputLine += "f";
                if (XNA_Global.keyHitOnce(Keys.G))
                    inputLine += "g";
                if (XNA_Global.keyHitOnce(Keys.H))
                    inputLine += "h";
                if (XNA_Global.keyHitOnce(Keys.I))
                    inputLine += "i";
                if (XNA_Global.keyHitOnce(Keys.J))
                    inputLine += "j";
                if (XNA_Global.keyHitOnce(Keys.K))
                    inputLine += "k";
                if (XNA_Global.keyHitOnce(Keys.L))
                    inputLine += "l";
                if (XNA_Global.keyHitOnce(Keys.M))
                    inputLine += "m";
                if (XNA_Global.keyHitOnce(Keys.N))
                    inputLine += "n";
                if (XNA_Global.keyHitOnce(Keys.O))
                    inputLine += "o";
                if (XNA_Global.keyHitOnce(Keys.P))
                    inputLine += "p";
                if (XNA_Global.keyHitOnce(Keys.Q))
                    inputLine += "q";
                if (XNA_Global.keyHitOnce(Keys.R))
                    inputLine += "r";
                if (XNA_Global.keyHitOnce(Keys.S))
                    inputLine += "s";
                if (XNA_Global.keyHitOnce(Keys.T))
                    inputLine += "t";
                if (XNA_Global.keyHitOnce(Keys.U))
                    inputLine += "u";
                if (XNA_Global.keyHitOnce(Keys.V))
                    inputLine += "v";
                if (XNA_Global.keyHitOnce(Keys.W))
                    inputLine += "w";
                if (XNA_Global.keyHitOnce(Keys.X))
                    inputLine += "x";
                if (XNA_Global.keyHitOnce(Keys.Y))
                    inputLine += "y";
                if (XNA_Global.keyHitOnce(Keys.Z))
                    inputLine += "z";
            }
            if (allowNumeric)
            {
                if (XNA_Global.keyHitOnce(Keys.D1))
                    inputLine += "1";
                if (XNA_Global.keyHitOnce(Keys.D2))
                    inputLine += "2";
                if (XNA_Global.keyHitOnce(Keys.D3))
                    inputLine += "3";
                if (XNA_Global.keyHitOnce(Keys.D4))
                    inputLine += "4";
                if (XNA_Global.keyHitOnce(Keys.D5))
                    inputLine += "5";
                if (XNA_Global.keyHitOnce(Keys.D6))
                    inputLine += "6";
                if (XNA_Global.keyHitOnce(Keys.D7))
                    inputLine += "7";
                if (XNA_Global.keyHitOnce(Keys.D8))
                    inputLine += "8";
                if (XNA_Global.keyHitOnce(Keys.D9))
                    inputLine += "9";
                if (XNA_Global.keyHitOnce(Keys.D0))
                    inputLine += "0";
            }
            if (allowSpecialChars)
            {
                // These are the base characters of the same keys that CheckUpperCase maps to
                // shifted symbols; OemMinus gives '-' here and '_' there.
                if (XNA_Global.keyHitOnce(Keys.OemMinus))
                    inputLine += "-";
                if (XNA_Global.keyHitOnce(Keys.OemPlus))
                    inputLine += "=";
                if (XNA_Global.keyHitOnce(Keys.OemComma))
                    inputLine += ",";
                if (XNA_Global.keyHitOnce(Keys.OemPeriod))
                    inputLine += ".";
                if (XNA_Global.keyHitOnce(Keys.OemSemicolon))
                    inputLine += ";";
                if (XNA_Global.keyHitOnce(Keys.OemQuotes))
                    inputLine += "'";
                if (XNA_Global.keyHitOnce(Keys.OemQuestion))
                    inputLine += "/";
                if (XNA_Global.keyHitOnce(Keys.OemOpenBrackets))
                    inputLine += "[";
                if (XNA_Global.keyHitOnce(Keys.OemCloseBrackets))
                    inputLine += "]";
                if (XNA_Global.keyHitOnce(Keys.OemPipe))
                    inputLine += "\\";
                if (XNA_Global.keyHitOnce(Keys.OemTilde))
                    inputLine += "`";
            }
            if ((sizecheck != inputLine.Length))
                added = true;
            return added;
        }

        public void Draw()
        {
            // The pending picker character is drawn after the committed text and before the '_'
            // cursor, so the candidate appears in place. Nothing is drawn without a font, and
            // spriteBatch must already be between Begin and End.
            if (font != null)
                spriteBatch.DrawString(font, inputLine + inputCharTemp + "_", position, textColor);
        }
    }
}
