using System;
using System.IO;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerPointsMessage : DRARAVAN.AvatarLaserWars2.Net.ALW2Message
    {
        public static void Send(LocalNetworkGamer from, int points, int kills, int assists, int deaths, int rank) { throw new NotImplementedException(); }
        public int Points { get; }
        public int Kills { get; }
        public int Deaths { get; }
        public int Assists { get; }
        public int Rank { get; }
        public override ALW2Message.MessageTypes MessageType { get; }
        protected override SendDataOptions SendDataOptions { get; }
        protected override void RecieveData(BinaryReader reader) { throw new NotImplementedException(); }
        protected override void SendData(BinaryWriter writer) { throw new NotImplementedException(); }
    }
}
