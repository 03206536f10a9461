// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.SignedInGamerCollection, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection : Microsoft.Xna.Framework.GamerServices.GamerCollection<Microsoft.Xna.Framework.GamerServices.SignedInGamer>
    {
        public SignedInGamer this[PlayerIndex index] { get { throw new NotImplementedException(); } }
    }
}
