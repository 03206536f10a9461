// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.AvailableNetworkSessionCollection, which MonoGame lacks.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Net
{
    public class AvailableNetworkSessionCollection : System.Collections.ObjectModel.ReadOnlyCollection<Microsoft.Xna.Framework.Net.AvailableNetworkSession>
    {
        public AvailableNetworkSessionCollection() : base(new List<AvailableNetworkSession>()) { }

        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions) : base(sessions) { }
    }
}
