using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class GrenadeUpdateMessage : DRARAVAN.AvatarLaserWars2.Net.ALW2Message
    {
        public static void Send(LocalNetworkGamer from, int id, Vector3 location, Vector3 velocity) { throw new NotImplementedException(); }
        public int ID { get; }
        public Vector3 Location { get; }
        public Vector3 Velocity { get; }
        public override ALW2Message.MessageTypes MessageType { get; }
        protected override SendDataOptions SendDataOptions { get; }
        protected override void RecieveData(BinaryReader reader) { throw new NotImplementedException(); }
        protected override void SendData(BinaryWriter writer) { throw new NotImplementedException(); }
    }
}
