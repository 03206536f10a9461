// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.AvatarDescription, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        public AvatarDescription(byte[] data) { throw new NotImplementedException(); }
        public byte[] Description { get; }
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state) { throw new NotImplementedException(); }
        public static AvatarDescription EndGetFromGamer(IAsyncResult result) { throw new NotImplementedException(); }
    }
}
