/*
 * Sends a gamer's points, kills, deaths, assists and rank, reliably and in order, as five 32-bit
 * integers.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerPointsMessage : ALW2Message
    {
        public int Points;
        public int Kills;
        public int Deaths;
        public int Assists;
        public int Rank;

        private PlayerPointsMessage()
        {
        }

        /// <summary>
        /// The parameters come in the order kills, assists, deaths, but the wire order is kills,
        /// deaths, assists. Callers must pass arguments by this signature, not by the wire order.
        /// </summary>
        public static void Send(LocalNetworkGamer from, int points, int kills, int assists, int deaths, int rank)
        {
            PlayerPointsMessage message = GetSendInstance<PlayerPointsMessage>();
            message.Points = points;
            message.Kills = kills;
            message.Assists = assists;
            message.Deaths = deaths;
            message.Rank = rank;
            message.DoSend(from);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable | SendDataOptions.InOrder; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            Points = reader.ReadInt32();
            Kills = reader.ReadInt32();
            Deaths = reader.ReadInt32();
            Assists = reader.ReadInt32();
            Rank = reader.ReadInt32();
        }

        protected override void SendData(BinaryWriter writer)
        {
            // Field order here must match RecieveData exactly, because the stream holds no field
            // tags.
            writer.Write(Points);
            writer.Write(Kills);
            writer.Write(Deaths);
            writer.Write(Assists);
            writer.Write(Rank);
        }
    }
}
