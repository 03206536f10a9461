/*
 * Reliable system-type message from a local gamer carrying one byte: the ID of the gamer to show
 * on the radar.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class ShowPlayerOnRadarMessage : ALW2Message
    {
        /// <summary>
        /// Sent and read as a single byte, with no conversion.
        /// </summary>
        public byte GamerID;

        private ShowPlayerOnRadarMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, byte gamerId)
        {
            ShowPlayerOnRadarMessage message = GetSendInstance<ShowPlayerOnRadarMessage>();
            message.GamerID = gamerId;
            message.DoSend(from);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.System; }
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            GamerID = reader.ReadByte();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write(GamerID);
        }
    }
}
