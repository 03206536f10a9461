// Replacement for the DRARAVAN engine's DRARAVAN.Collections.ArrayTools: only what the game calls.
using System;
using System.Collections.Generic;

namespace DRARAVAN.Collections
{
    public class ArrayTools
    {
        public static void Randomize<T>(IList<T> list) { throw new NotImplementedException(); }
    }
}
