// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.GamerCollection<T>, which MonoGame lacks.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerCollection<T> : System.Collections.ObjectModel.ReadOnlyCollection<T> where T : Gamer
    {
        public GamerCollection() : base(new List<T>()) { throw new NotImplementedException(); }
        internal GamerCollection(IList<T> list) : base(list) { }
    }
}
