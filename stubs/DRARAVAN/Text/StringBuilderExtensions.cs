// Replacement for the DRARAVAN engine's DRARAVAN.Text.StringBuilderExtensions: only what the game calls.
using System;
using System.Text;

namespace DRARAVAN.Text
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder Concat(this StringBuilder builder, int value) { throw new NotImplementedException(); }
        public static StringBuilder Concat(this StringBuilder builder, int value, int padAmount) { throw new NotImplementedException(); }
    }
}
