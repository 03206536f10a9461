/*
 * Broadcasts a grenade's ID, position and velocity from a local gamer. It is sent in order but not
 * reliably, so a lost update is simply replaced by the next one.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.IO;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class GrenadeUpdateMessage : ALW2Message
    {
        public int ID;
        public Vector3 Location;
        public Vector3 Velocity;

        private GrenadeUpdateMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, int id, Vector3 location, Vector3 velocity)
        {
            GrenadeUpdateMessage message = GetSendInstance<GrenadeUpdateMessage>();
            message.ID = id;
            message.Location = location;
            message.Velocity = velocity;
            message.DoSend(from);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }

        protected override SendDataOptions SendDataOptions
        {
            // InOrder without Reliable means XNA drops any packet that arrives after a newer one,
            // which suits state that is resent often.
            get { return SendDataOptions.InOrder; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            ID = reader.ReadByte();
            Location = reader.ReadVector3();
            Velocity = reader.ReadVector3();
        }

        protected override void SendData(BinaryWriter writer)
        {
            // The ID travels as one byte, so only IDs from 0 to 255 arrive unchanged.
            writer.Write((byte)ID);
            writer.Write(Location);
            writer.Write(Velocity);
        }
    }
}
