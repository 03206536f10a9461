// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.GamerProfile, which MonoGame lacks.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerProfile
    {
        public Stream GetGamerPicture() { throw new NotImplementedException(); }
    }
}
