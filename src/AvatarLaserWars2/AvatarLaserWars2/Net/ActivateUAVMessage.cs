using System;
using System.IO;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class ActivateUAVMessage : DRARAVAN.AvatarLaserWars2.Net.ALW2Message
    {
        public static void Send(LocalNetworkGamer from) { throw new NotImplementedException(); }
        public override ALW2Message.MessageTypes MessageType { get; }
        protected override SendDataOptions SendDataOptions { get; }
        protected override void RecieveData(BinaryReader reader) { throw new NotImplementedException(); }
        protected override void SendData(BinaryWriter writer) { throw new NotImplementedException(); }
    }
}
