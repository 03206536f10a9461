/*
 * A network message with no payload, sent reliably under the killstreak message type, so its
 * arrival alone is the signal. Send takes an instance from Message.GetSendInstance and dispatches
 * it from the given local gamer. Both data methods are empty, so nothing is written or read.
 */
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;
using Microsoft.Xna.Framework;
namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class TeamArmorMessage : ALW2Message
    {

        public override MessageTypes MessageType
        {
            get { return MessageTypes.KillstreakMessage; }
        }

        /// <summary>
        /// Being private, the constructor stops other code from creating instances with new; Send
        /// gets its instance from the message pool.
        /// </summary>
        private TeamArmorMessage()
        {
        }

        public static void Send(LocalNetworkGamer from)
        {
            TeamArmorMessage message = Message.GetSendInstance<TeamArmorMessage>();
            message.DoSend(from);
        }

        protected override void RecieveData(BinaryReader reader)
        {
    
        }

        protected override void SendData(BinaryWriter writer)
        {
            
        }

        protected override Microsoft.Xna.Framework.Net.SendDataOptions SendDataOptions
        {
            get
            {
                return SendDataOptions.Reliable;
            }
        }
    }
}
