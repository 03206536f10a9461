// Replacement for the DRARAVAN engine's DRARAVAN.Net.Message: only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.Net
{
    public abstract class Message
    {
        // Message types known to both ends, in sorted-name order as found; the wire id is the index.
        static readonly List<Type> _types = new List<Type>();

        static int IdOf(Type type)
        {
            lock (_types)
            {
                if (!_types.Contains(type))
                {
                    string stubs = typeof(Message).Assembly.GetName().Name;
                    _types.AddRange(AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs))
                        .SelectMany(a => a.GetTypes())
                        .Where(t => t.IsSubclassOf(typeof(Message)) && !t.IsAbstract && !_types.Contains(t))
                        .OrderBy(t => t.FullName, StringComparer.Ordinal).ToList());
                }
                return _types.IndexOf(type);
            }
        }

        static class SendInstance<T> where T : Message
        {
            public static readonly T Value = (T)Activator.CreateInstance(typeof(T), true);
        }

        public NetworkGamer Sender { get; private set; }
        public virtual bool Echo { get { return true; } }
        protected abstract SendDataOptions SendDataOptions { get; }
        protected abstract void RecieveData(BinaryReader reader);
        protected abstract void SendData(BinaryWriter writer);

        protected static T GetSendInstance<T>() where T : Message
        {
            return SendInstance<T>.Value;
        }

        byte[] GetPacket()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((byte)IdOf(GetType()));
            SendData(writer);
            writer.Flush();
            return stream.ToArray();
        }

        protected void DoSend(LocalNetworkGamer sender)
        {
            byte[] packet = GetPacket();
            if (Echo)
            {
                sender.SendData(packet, SendDataOptions);
                return;
            }
            foreach (NetworkGamer gamer in sender.Session.AllGamers)
                if (gamer != sender)
                    sender.SendData(packet, SendDataOptions, gamer);
        }

        protected void DoSend(LocalNetworkGamer sender, NetworkGamer recipient)
        {
            sender.SendData(GetPacket(), SendDataOptions, recipient);
        }

        // Reads the next packet waiting for the gamer into a new message.
        public static Message Receive(LocalNetworkGamer gamer)
        {
            NetworkGamer sender;
            BinaryReader reader = new BinaryReader(new MemoryStream(gamer.ReceiveData(out sender)));
            Type type;
            lock (_types)
                type = _types[reader.ReadByte()];
            Message message = (Message)Activator.CreateInstance(type, true);
            message.Sender = sender;
            message.RecieveData(reader);
            return message;
        }
    }
}
