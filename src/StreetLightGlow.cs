/*
 * Plain data for one street-light glow: its position, waver amount and waver direction.
 */
using Microsoft.Xna.Framework;

namespace Cops_N_Robbers
{
    public class StreetLightGlow
    {
        public Vector2 position;
        public float waver;
        public bool waverDir;
    }
}
