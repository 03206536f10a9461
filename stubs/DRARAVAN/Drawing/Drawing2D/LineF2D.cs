// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Drawing2D.LineF2D: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Drawing2D
{
    public struct LineF2D
    {
        public Vector2 Start { get; }
        public Vector2 End { get; }
    }
}
