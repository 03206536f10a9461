/*
 * Sends a Killstreak-type message that has no body, so its type alone carries the meaning. Send
 * gets an instance from Message.GetSendInstance and passes it to DoSend, and SendData and
 * RecieveData write and read nothing.
 */
using System.Linq;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class MicroGravityActivatedMessage : ALW2Message
    {
        public override MessageTypes MessageType
        {
            get { return MessageTypes.KillstreakMessage; }
        }

        private MicroGravityActivatedMessage() { }
        public static void Send(LocalNetworkGamer from)
        {
            MicroGravityActivatedMessage msg = Message.GetSendInstance<MicroGravityActivatedMessage>();
            msg.DoSend(from);
        }
        protected override void RecieveData(System.IO.BinaryReader reader)
        {
        }

        protected override void SendData(System.IO.BinaryWriter writer)
        {
        }

        protected override SendDataOptions SendDataOptions
        {
            // Reliable without InOrder means the message is delivered but may arrive out of
            // sequence with other messages.
            get { return SendDataOptions.Reliable; }
        }
    }
}
