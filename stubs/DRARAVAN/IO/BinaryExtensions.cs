// Replacement for the DRARAVAN engine's BinaryReader/BinaryWriter extensions (DRARAVAN.IO): only what the game calls.
using System.IO;
using Microsoft.Xna.Framework;

namespace DRARAVAN.IO
{
    public static class BinaryExtensions
    {
        public static Vector3 ReadVector3(this BinaryReader reader)
        {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public static void Write(this BinaryWriter writer, Vector3 value)
        {
            writer.Write(value.X);
            writer.Write(value.Y);
            writer.Write(value.Z);
        }
    }
}
