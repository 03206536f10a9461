/*
 * Reliable message from a local gamer to the grenade's thrower, carrying only the grenade type.
 */
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class GrenadeHitPlayerMessage : Message
    {
        public GrenadeTypes GrenadeType;

        private GrenadeHitPlayerMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, NetworkGamer thrower, GrenadeTypes grenadeType)
        {
            GrenadeHitPlayerMessage message = GetSendInstance<GrenadeHitPlayerMessage>();
            message.GrenadeType = grenadeType;
            message.DoSend(from, thrower);
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            GrenadeType = (GrenadeTypes)reader.ReadByte();
        }

        protected override void SendData(BinaryWriter writer)
        {
            // The type is written as one byte, so GrenadeTypes values must stay within 0 to 255;
            // RecieveData casts the byte back.
            writer.Write((byte)GrenadeType);
        }
    }
}
