// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.LocalNetworkGamer, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.Net
{
    public class LocalNetworkGamer : Microsoft.Xna.Framework.Net.NetworkGamer
    {
        public bool IsDataAvailable { get { throw new NotImplementedException(); } }
        public int ReceiveData(PacketReader data, out NetworkGamer sender) { throw new NotImplementedException(); }
    }
}
