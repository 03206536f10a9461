// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSession, which MonoGame lacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Unlike XNA, sessions exist only inside this process: each NetworkSession is one gamer's view
    /// over a Shared record, and nothing crosses a network.
    /// </summary>
    public class NetworkSession : IDisposable
    {
        internal class Shared
        {
            public NetworkSessionType Type;
            public NetworkSessionProperties Properties;
            public int MaxGamers;
            public byte NextId;
            public List<NetworkSession> Views = new List<NetworkSession>();
        }

        static readonly List<Shared> _open = new List<Shared>();
        static Shared _invited;

        readonly Shared _shared;
        readonly List<NetworkGamer> _all = new List<NetworkGamer>();
        readonly List<NetworkGamer> _remote = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> _local = new List<LocalNetworkGamer>();
        readonly NetworkGamer[] _byId = new NetworkGamer[256];
        readonly Queue<Action> _events = new Queue<Action>();

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;
        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
        public GamerCollection<NetworkGamer> AllGamers { get; }
        public GamerCollection<NetworkGamer> RemoteGamers { get; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; }
        public NetworkSessionProperties SessionProperties { get { return _shared.Properties; } }
        public NetworkSessionType SessionType { get { return _shared.Type; } }
        public bool IsDisposed { get; private set; }

        NetworkSession(Shared shared, string gamertag)
        {
            _shared = shared;
            AllGamers = new GamerCollection<NetworkGamer>(_all);
            RemoteGamers = new GamerCollection<NetworkGamer>(_remote);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(_local);
            lock (shared)
            {
                byte id = shared.NextId++;
                bool host = shared.Views.Count == 0;
                foreach (NetworkSession view in shared.Views)
                {
                    NetworkGamer me = view._byId[id] = new NetworkGamer(view, id, gamertag, host);
                    view._events.Enqueue(() => view.Joined(view.Add(me)));
                    // Only the first local gamer of each existing view is mirrored, since each
                    // view here holds a single local gamer, unlike XNA, where one machine can add
                    // several.
                    NetworkGamer other = view._local[0];
                    NetworkGamer seen = Add(new NetworkGamer(this, other.Id, other.Gamertag, other.IsHost));
                    _events.Enqueue(() => Joined(seen));
                }
                NetworkGamer local = Add(new LocalNetworkGamer(this, id, gamertag, host));
                _events.Enqueue(() => Joined(local));
                shared.Views.Add(this);
            }
        }

        NetworkGamer Add(NetworkGamer gamer)
        {
            _byId[gamer.Id] = gamer;
            _all.Add(gamer);
            if (gamer.IsLocal)
                _local.Add((LocalNetworkGamer)gamer);
            else
                _remote.Add(gamer);
            return gamer;
        }

        void Joined(NetworkGamer gamer)
        {
            GamerJoined?.Invoke(this, new GamerJoinedEventArgs(gamer));
        }

        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            // Only the first local gamer joins and privateGamerSlots is ignored, whereas XNA adds
            // each listed local gamer and reserves private slots.
            return Create(sessionType, localGamers.First().Gamertag, maxGamers, sessionProperties);
        }

        // Not XNA: hosts under any gamertag, e.g. a test's other host.
        public static NetworkSession Create(NetworkSessionType sessionType, string gamertag, int maxGamers, NetworkSessionProperties sessionProperties)
        {
            Shared shared = new Shared { Type = sessionType, MaxGamers = maxGamers, Properties = sessionProperties ?? new NetworkSessionProperties() };
            NetworkSession session = new NetworkSession(shared, gamertag);
            lock (_open)
                _open.Add(shared);
            return session;
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties)
        {
            // localGamers is ignored, and only sessions created in this process that still have
            // free slots are found.
            lock (_open)
                return new AvailableNetworkSessionCollection(_open.Where(s => s.Type == sessionType && s.Views.Count < s.MaxGamers && (searchProperties == null || searchProperties.Matches(s.Properties)))
                    .Select(s => new AvailableNetworkSession(s)).ToList());
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            // The search runs synchronously, and the callback fires on the caller's thread before
            // BeginFind returns, whereas XNA searches in the background.
            Task<AvailableNetworkSessionCollection> task = new Task<AvailableNetworkSessionCollection>(s => Find(sessionType, localGamers, searchProperties), asyncState);
            task.RunSynchronously();
            callback?.Invoke(task);
            return task;
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return ((Task<AvailableNetworkSessionCollection>)result).Result;
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            return Join(availableSession, Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
        }

        // Not XNA: joins under any gamertag, e.g. a test's second gamer.
        public static NetworkSession Join(AvailableNetworkSession availableSession, string gamertag)
        {
            return new NetworkSession(availableSession.Session, gamertag);
        }

        // Not XNA: the signed-in profile accepts an invite to this session, as the Guide reports it.
        public static void AcceptInvite(NetworkSession session)
        {
            _invited = session._shared;
            InviteAccepted?.Invoke(null, new InviteAcceptedEventArgs(Gamer.SignedInGamers[PlayerIndex.One]));
        }

        // Joins the session of the last accepted invite, once.
        public static NetworkSession JoinInvited(IEnumerable<SignedInGamer> localGamers)
        {
            Shared invited = _invited;
            _invited = null;
            if (invited == null || invited.Views.Count == 0 || invited.Views.Count >= invited.MaxGamers)
                throw new InvalidOperationException("The invited session is not available.");
            return new NetworkSession(invited, localGamers.First().Gamertag);
        }

        // Raises the queued GamerJoined / GamerLeft / SessionEnded events, as XNA did.
        public void Update()
        {
            Action[] events;
            lock (_shared)
            {
                events = _events.ToArray();
                _events.Clear();
            }
            foreach (Action e in events)
                e();
        }

        // A broadcast reaches every gamer of the session, the sender included; options are moot in-process.
        internal void Deliver(LocalNetworkGamer from, byte[] data, NetworkGamer to)
        {
            lock (_shared)
            {
                if (IsDisposed)
                    return;
                foreach (NetworkSession view in _shared.Views)
                    foreach (LocalNetworkGamer gamer in view._local)
                        if (to == null || to.Id == gamer.Id)
                            gamer.Enqueue(view._byId[from.Id], data);
            }
        }

        // Leaving: the others see GamerLeft; when the host leaves, the session ends for them.
        public void Dispose()
        {
            lock (_shared)
            {
                if (IsDisposed)
                    return;
                IsDisposed = true;
                _shared.Views.Remove(this);
                LocalNetworkGamer me = _local[0];
                me.HasLeftSession = true;
                foreach (NetworkSession view in _shared.Views)
                {
                    NetworkGamer gamer = view._byId[me.Id];
                    view._events.Enqueue(() =>
                    {
                        view._all.Remove(gamer);
                        view._remote.Remove(gamer);
                        gamer.HasLeftSession = true;
                        view.GamerLeft?.Invoke(view, new GamerLeftEventArgs(gamer));
                    });
                    if (me.IsHost)
                        view._events.Enqueue(() => view.SessionEnded?.Invoke(view, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession)));
                }
                if (me.IsHost)
                    lock (_open)
                        _open.Remove(_shared);
            }
        }
    }
}
