/*
 * Sends a local gamer's ALW2PlayerStats reliably, letting the stats object write itself to the
 * stream. The receiver builds a new stats object and loads it from the stream, so Save and Load
 * must use the same layout.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerStatsMessage : Message
    {
        public ALW2PlayerStats PlayerStats;

        private PlayerStatsMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, ALW2PlayerStats stats)
        {
            PlayerStatsMessage message = GetSendInstance<PlayerStatsMessage>();
            message.PlayerStats = stats;
            message.DoSend(from);
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            PlayerStats = new ALW2PlayerStats();
            PlayerStats.Load(reader);
        }

        protected override void SendData(BinaryWriter writer)
        {
            PlayerStats.Save(writer);
        }
    }
}
