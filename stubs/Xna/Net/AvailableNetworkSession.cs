// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.AvailableNetworkSession, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class AvailableNetworkSession
    {
        internal readonly NetworkSession.Shared Session;

        internal AvailableNetworkSession(NetworkSession.Shared session)
        {
            Session = session;
        }
    }
}
