using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Cops_N_Robbers
{
    /// <summary>
    /// Contract for interactive UI controls. They take the mouse position in screen pixels on every
    /// Update.
    /// </summary>
    interface XNA_UI
    {
        void Update(GameTime gameTime, Point mousePos);
        void Draw();
    }
}
