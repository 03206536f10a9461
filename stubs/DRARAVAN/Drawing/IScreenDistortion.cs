// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.IScreenDistortion: only what the game calls.
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public interface IScreenDistortion
    {
        Texture2D ScreenBackground { get; set; }
    }
}
