/*
 * Network message with no payload whose type alone carries its meaning. Send takes a send instance
 * from the base class and sends it reliably from the given local gamer, and both serialization
 * overrides read and write nothing.
 */
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class TeamAmmoMessage : ALW2Message
    {
        public override MessageTypes MessageType
        {
            get { return MessageTypes.KillstreakMessage; }
        }

        /// <summary>
        /// Private, so code outside this class cannot construct one and must go through Send.
        /// </summary>
        private TeamAmmoMessage() { }

        public static void Send(LocalNetworkGamer from)
        {
            TeamAmmoMessage msg = GetSendInstance<TeamAmmoMessage>();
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
            get { return SendDataOptions.Reliable; }
        }
    }
}
