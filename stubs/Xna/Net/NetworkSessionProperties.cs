// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSessionProperties, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSessionProperties
    {
        public int? this[int index] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
