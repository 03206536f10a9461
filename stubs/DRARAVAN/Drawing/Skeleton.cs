// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Skeleton: only what the game calls.
using System;

namespace DRARAVAN.Drawing
{
    public class Skeleton
    {
        public Bone this[string name] { get { throw new NotImplementedException(); } }
    }
}
