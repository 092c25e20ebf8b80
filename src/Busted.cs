/*
 * Holds the two halves of a "Busted!" message, its colors, position, frame and active flag, plus
 * offsets measured from the shared font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;


namespace Cops_N_Robbers
{
    public class Busted
    {
        public float frame;
        public Vector2 position;
        public Vector2 offset1;
        public Vector2 offset2;
        public Color color1;
        public Color color2;
        public bool active = false;
        public string message1 = "Bus";
        public string message2 = "ted!";
        public string totalMsg = "Busted!";

        /// <summary>
        /// Needs Global.font loaded. The first half's X offset is its own width and the second's is
        /// zero, so both halves meet at one point; both Y offsets are half the full message height.
        /// </summary>
        public void originOffset()
        {
            offset1.X = Global.font.MeasureString(message1).X;
            offset1.Y = Global.font.MeasureString(totalMsg).Y / 2f;

            offset2.X = 0f;
            offset2.Y = Global.font.MeasureString(totalMsg).Y / 2f;
        }
    }
}
