/*
 * Reliable, payload-free message from a local gamer, addressed to the victim of a melee hit. The
 * sender and the target identify the event, so nothing is serialized.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerHitMeleeMessage : Message
    {
        private PlayerHitMeleeMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, NetworkGamer victim)
        {
            PlayerHitMeleeMessage message = GetSendInstance<PlayerHitMeleeMessage>();
            message.DoSend(from, victim);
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
