// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Bone: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public class Bone
    {
        public Matrix Transform { get; }
    }
}
