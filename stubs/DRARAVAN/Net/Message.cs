// Replacement for the DRARAVAN engine's DRARAVAN.Net.Message: only what the game calls.
using System;
using System.IO;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.Net
{
    public abstract class Message
    {
        public NetworkGamer Sender { get; }
        public virtual bool Echo { get; }
        protected abstract SendDataOptions SendDataOptions { get; }
        protected abstract void RecieveData(BinaryReader reader);
        protected abstract void SendData(BinaryWriter writer);
        protected static T GetSendInstance<T>() where T : Message { throw new NotImplementedException(); }
        protected void DoSend(LocalNetworkGamer sender) { throw new NotImplementedException(); }
        protected void DoSend(LocalNetworkGamer sender, NetworkGamer recipient) { throw new NotImplementedException(); }
        internal static Message Receive(BinaryReader reader, NetworkGamer sender) { throw new NotImplementedException(); }
    }
}
