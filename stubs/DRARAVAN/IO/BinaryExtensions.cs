// Replacement for the DRARAVAN engine's DRARAVAN.IO.BinaryExtensions: only what the game calls.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace DRARAVAN.IO
{
    public static class BinaryExtensions
    {
        public static Vector3 ReadVector3(this BinaryReader reader) { throw new NotImplementedException(); }
        public static void Write(this BinaryWriter writer, Vector3 value) { throw new NotImplementedException(); }
    }
}
