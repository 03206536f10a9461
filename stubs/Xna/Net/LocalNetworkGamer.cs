// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.LocalNetworkGamer, which MonoGame lacks.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Net
{
    public class LocalNetworkGamer : Microsoft.Xna.Framework.Net.NetworkGamer
    {
        readonly Queue<KeyValuePair<NetworkGamer, byte[]>> _packets = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, byte id, string gamertag, bool isHost) : base(session, id, gamertag, isHost)
        {
        }

        public bool IsDataAvailable { get { lock (_packets) return _packets.Count > 0; } }

        /// <summary>
        /// options is ignored here; in XNA it picks reliable and in-order delivery.
        /// </summary>
        public void SendData(byte[] data, SendDataOptions options)
        {
            Session.Deliver(this, (byte[])data.Clone(), null);
        }

        public void SendData(byte[] data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Deliver(this, (byte[])data.Clone(), recipient);
        }

        // Not XNA's buffer-filling shape: returns the next packet whole.
        public byte[] ReceiveData(out NetworkGamer sender)
        {
            lock (_packets)
            {
                KeyValuePair<NetworkGamer, byte[]> packet = _packets.Dequeue();
                sender = packet.Key;
                return packet.Value;
            }
        }

        internal void Enqueue(NetworkGamer sender, byte[] data)
        {
            lock (_packets)
                _packets.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(sender, data));
        }
    }
}
