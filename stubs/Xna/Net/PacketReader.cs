// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.PacketReader, which MonoGame lacks.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { throw new NotImplementedException(); }
    }
}
