// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Gamer, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }
        public object Tag { get; set; }
        public bool IsDisposed { get; }
        public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
        public GamerProfile EndGetProfile(IAsyncResult result) { throw new NotImplementedException(); }
        public static SignedInGamerCollection SignedInGamers { get; }
    }
}
