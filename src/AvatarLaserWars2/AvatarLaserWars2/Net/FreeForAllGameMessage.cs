using System;
using System.IO;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class FreeForAllGameMessage : DRARAVAN.Net.Message
    {
        public static void Send(LocalNetworkGamer from) { throw new NotImplementedException(); }
        protected override SendDataOptions SendDataOptions { get; }
        protected override void RecieveData(BinaryReader reader) { throw new NotImplementedException(); }
        protected override void SendData(BinaryWriter writer) { throw new NotImplementedException(); }
    }
}
