// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Physics: only what the game calls.
using System;

namespace DRARAVAN.Drawing
{
    public class Physics
    {
        public Physics(Entity owner) { throw new NotImplementedException(); }
    }
}
