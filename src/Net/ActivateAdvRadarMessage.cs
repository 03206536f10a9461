/*
 * Sends an empty, reliable network message tagged as a killstreak message. No payload is written
 * or read, so the message type alone carries the event.
 */
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework;

using DRARAVAN.Net;
using System.IO;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    class ActivateAdvRadarMessage:ALW2Message
    {
        public override MessageTypes MessageType
        {
            get { return MessageTypes.KillstreakMessage; }
        }


        /// <summary>
        /// The constructor is private, so instances come only from the pool reached through
        /// Message.GetSendInstance.
        /// </summary>
        private ActivateAdvRadarMessage()
            : base()
        {
        }

        public static void Send(LocalNetworkGamer from)
        {
            // The instance is fetched from the shared pool and sent at once, so the caller never
            // holds on to it.
            ActivateAdvRadarMessage a = Message.GetSendInstance<ActivateAdvRadarMessage>();
            a.DoSend(from);
        }

        /// <summary>
        /// Nothing is read, matching SendData, which writes nothing.
        /// </summary>
        protected override void RecieveData(BinaryReader reader)
        {
            
        }

        protected override void SendData(BinaryWriter writer)
        {
           
        }

        protected override SendDataOptions SendDataOptions
        {
            get
            {
                return SendDataOptions.Reliable;
            }
        }
    }
}
