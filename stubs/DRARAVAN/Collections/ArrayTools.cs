// Replacement for the DRARAVAN engine's DRARAVAN.Collections.ArrayTools: only what the game calls.
using System;
using System.Collections.Generic;

namespace DRARAVAN.Collections
{
    public class ArrayTools
    {
        static Random _random = new Random();

        // Fisher-Yates shuffle in place.
        public static void Randomize<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = _random.Next(i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
