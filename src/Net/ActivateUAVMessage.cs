/*
 * Network message with no payload. Send fills nothing and posts the message reliably from the
 * local gamer, and both serializers are empty, so arrival alone carries the meaning. It is classed
 * as a killstreak message.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class ActivateUAVMessage : ALW2Message
    {
        private ActivateUAVMessage()
        {
        }

        public static void Send(LocalNetworkGamer from)
        {
            ActivateUAVMessage message = GetSendInstance<ActivateUAVMessage>();
            message.DoSend(from);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.KillstreakMessage; }
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
        }

        protected override void SendData(BinaryWriter writer)
        {
        }
    }
}
