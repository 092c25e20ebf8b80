/*
 * Plain data for one explosion: animation, frame counter, position and active flag.
 */
using Microsoft.Xna.Framework;

namespace Cops_N_Robbers
{
    public class Explosion
    {
        public Animation image;
        public float frame;
        public Vector2 position;
        public bool active = false;
    }
}
