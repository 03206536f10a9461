// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.GamerProfile, which MonoGame lacks.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerProfile
    {
        // a blank 1x1 PNG
        public Stream GetGamerPicture()
        {
            return new MemoryStream(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mNgAAAAAgAB5Sfe/AAAAABJRU5ErkJggg=="));
        }
    }
}
