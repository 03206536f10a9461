/*
 * Sends a payload-free network message that announces a counter UAV activation to the session and
 * is handled under the killstreak message category. The message type alone carries the event, so
 * there is nothing to serialize.
 */
using System.IO;

using DRARAVAN;
using DRARAVAN.Net;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;



namespace DRARAVAN.AvatarLaserWars2.Net
{
    class ActivateCounterUAVMessage : ALW2Message
    {
        public override MessageTypes MessageType
        {
            get { return MessageTypes.KillstreakMessage; }
        }

        private ActivateCounterUAVMessage() { }

        public static void Send(LocalNetworkGamer from)
        {
            // The instance comes from the base class pool helper and is handed straight to DoSend,
            // because there are no fields to fill first.
            ActivateCounterUAVMessage _this = GetSendInstance<ActivateCounterUAVMessage>();
            _this.DoSend(from);
        }

        /// <summary>
        /// Reads nothing because SendData writes nothing. If fields are ever added, both methods
        /// must read and write them in the same order.
        /// </summary>
        protected override void RecieveData(BinaryReader reader)
        {
            
        }

        protected override void SendData(BinaryWriter writer)
        {
        }

        /// <summary>
        /// The message is sent Reliable but not InOrder, so it will arrive, but its order relative
        /// to other messages is not guaranteed.
        /// </summary>
        protected override SendDataOptions SendDataOptions
        {
            get
            {
                return SendDataOptions.Reliable;
            }
        }
    }
}
