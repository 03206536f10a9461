// Replacement for the DRARAVAN engine's DRARAVAN.FastRand: only what the game calls.
using System;

namespace DRARAVAN
{
    public class FastRand
    {
        public float GetNextValue() { throw new NotImplementedException(); }
        public float GetNextValue(float min, float max) { throw new NotImplementedException(); }
    }
}
