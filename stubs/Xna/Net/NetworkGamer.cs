// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkGamer, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class NetworkGamer : Microsoft.Xna.Framework.GamerServices.Gamer
    {
        internal NetworkGamer(NetworkSession session, byte id, string gamertag, bool isHost)
        {
            Session = session;
            Id = id;
            Gamertag = gamertag;
            IsHost = isHost;
        }

        public bool IsLocal { get { return this is LocalNetworkGamer; } }
        public bool IsHost { get; }
        public byte Id { get; }
        /// <summary>
        /// IsTalking is never set, so it stays false, unlike XNA, where it reports voice chat.
        /// </summary>
        public bool IsTalking { get; }
        public bool HasLeftSession { get; internal set; }
        public NetworkSession Session { get; }
    }
}
