// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Gamer, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        public string Gamertag { get; internal set; }
        public object Tag { get; set; }
        public bool IsDisposed { get; internal set; }

        public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState)
        {
            return CompletedResult.Run(callback, asyncState, new GamerProfile());
        }

        public GamerProfile EndGetProfile(IAsyncResult result)
        {
            return (GamerProfile)CompletedResult.End(result);
        }

        // one local profile, signed in from the start
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
