// Replacement for the DRARAVAN engine's DRARAVAN.FastRand: only what the game calls.
using System;

namespace DRARAVAN
{
    public class FastRand
    {
        private uint _state = (uint)Environment.TickCount | 1;

        public float GetNextValue()
        {
            _state ^= _state << 13;
            _state ^= _state >> 17;
            _state ^= _state << 5;
            return (_state >> 8) / 16777216f;
        }

        public float GetNextValue(float min, float max)
        {
            return min + (max - min) * GetNextValue();
        }
    }
}
