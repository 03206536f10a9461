/*
 * Sends one text string to other gamers as a System-type message. Send gets an instance from
 * Message.GetSendInstance, sets Message and passes it to DoSend. SendData and RecieveData write
 * and read only that string, so both sides must agree that the body is exactly one string.
 */
using System.Linq;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class BroadcastTextMessage : ALW2Message
    {
        public override MessageTypes MessageType
        {
            get { return MessageTypes.System; }
        }

        public string Message;

        private BroadcastTextMessage() { }
        public static void Send (LocalNetworkGamer from, string message)
        {
            BroadcastTextMessage msg = DRARAVAN.Net.Message.GetSendInstance<BroadcastTextMessage>();
            msg.Message = message;
            msg.DoSend(from);
        }
        protected override SendDataOptions SendDataOptions
        {
            // Reliable plus InOrder means the text is delivered and kept in the sequence it was
            // sent.
            get { return SendDataOptions.InOrder | SendDataOptions.Reliable; }
        }
        protected override void RecieveData(System.IO.BinaryReader reader)
        {
            Message = reader.ReadString();
        }

        protected override void SendData(System.IO.BinaryWriter writer)
        {
            writer.Write(Message);
        }
    }
}
