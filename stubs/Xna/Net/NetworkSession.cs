// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSession, which MonoGame lacks.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSession
    {
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;
        public GamerCollection<NetworkGamer> AllGamers { get; }
        public GamerCollection<NetworkGamer> RemoteGamers { get; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; }
        public NetworkSessionProperties SessionProperties { get; }
        public NetworkSessionType SessionType { get; }
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result) { throw new NotImplementedException(); }
        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties) { throw new NotImplementedException(); }
        public static NetworkSession Join(AvailableNetworkSession availableSession) { throw new NotImplementedException(); }
        public static NetworkSession JoinInvited(IEnumerable<SignedInGamer> localGamers) { throw new NotImplementedException(); }
        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
        public void Update() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
