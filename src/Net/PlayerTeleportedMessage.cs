/*
 * Network message that carries a player's start and end positions for a teleport. Send fills a
 * send instance and dispatches it reliably, and RecieveData reads the two vectors back in the same
 * order SendData wrote them.
 */
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

using DRARAVAN.Net;
using DRARAVAN.IO;
using DRARAVAN.AvatarLaserWars2.Weapons;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    class PlayerTeleportedMessage : ALW2Message
    {
        public Vector3 StartLocation;
        public Vector3 EndLocation;

        public override MessageTypes MessageType { get { return MessageTypes.KillstreakMessage; } }

        private PlayerTeleportedMessage() {}

        public static void Send(LocalNetworkGamer from, Vector3 startLocation, Vector3 endLocation)
        {
            // Takes the instance from Message.GetSendInstance instead of constructing one, and the
            // private constructor keeps other code from creating it directly.
            PlayerTeleportedMessage p = Message.GetSendInstance<PlayerTeleportedMessage>();
            p.StartLocation = startLocation;
            p.EndLocation = endLocation;
            p.DoSend(from);
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable; }
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write(this.StartLocation);
            writer.Write(this.EndLocation);
        }

        protected override void RecieveData(BinaryReader reader)
        {
            this.StartLocation = reader.ReadVector3();
            this.EndLocation = reader.ReadVector3();
        }
    }
}
