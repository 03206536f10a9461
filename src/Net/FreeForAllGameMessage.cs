/*
 * Payload-free message sent reliably and in order from a local gamer; its arrival is the whole
 * signal. It derives from Message directly, so it declares no MessageType.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class FreeForAllGameMessage : Message
    {
        private FreeForAllGameMessage()
        {
        }

        public static void Send(LocalNetworkGamer from)
        {
            FreeForAllGameMessage message = GetSendInstance<FreeForAllGameMessage>();
            message.DoSend(from);
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable | SendDataOptions.InOrder; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
        }

        protected override void SendData(BinaryWriter writer)
        {
        }
    }
}
