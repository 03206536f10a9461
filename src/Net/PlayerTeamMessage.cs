/*
 * Tells other gamers which team a local gamer is on, reliably and in order.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerTeamMessage : ALW2Message
    {
        public Team Team;

        private PlayerTeamMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, Team team)
        {
            PlayerTeamMessage message = GetSendInstance<PlayerTeamMessage>();
            message.Team = team;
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
            // Team is sent as one byte, so its values must fit within 0 to 255 to round-trip.
            Team = (Team)reader.ReadByte();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write((byte)Team);
        }
    }
}
