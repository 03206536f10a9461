/*
 * Message telling one specific gamer they were hit: Send fills an instance from GetSendInstance
 * and addresses it to that gamer, reliably and in order, with the gun, headshot flag and
 * reflected-shot flag.
 */
using Microsoft.Xna.Framework.Net;
using System.IO;
using Microsoft.Xna.Framework;
using DRARAVAN.Net;
using DRARAVAN.AvatarLaserWars2.Weapons;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerHitMessage : Message
    {
        public GunClass GunFiredFrom;
        public bool Headshot;
        public bool ReflectedShot;

        protected override SendDataOptions SendDataOptions { get { return SendDataOptions.Reliable | SendDataOptions.InOrder; } }

        private PlayerHitMessage()
        { }

        public static void Send(LocalNetworkGamer from, NetworkGamer gamer, GunClass gun, bool headshot, bool reflectedShot)
        {
            PlayerHitMessage message = GetSendInstance<PlayerHitMessage>();
            message.GunFiredFrom = gun;
            message.Headshot = headshot;
            message.ReflectedShot = reflectedShot;
            message.DoSend(from, gamer);
        }

        protected override void RecieveData(System.IO.BinaryReader reader)
        {
            // The gun travels as its ID in one byte and is turned back into a GunClass by
            // GunClass.GetGunType; the two booleans follow in the same order SendData writes them.
            GunFiredFrom = GunClass.GetGunType((GunID)reader.ReadByte());
            Headshot = reader.ReadBoolean();
            ReflectedShot = reader.ReadBoolean();
        }

        protected override void SendData(System.IO.BinaryWriter writer)
        {
            writer.Write((byte)GunFiredFrom.ID);
            writer.Write(Headshot);
            writer.Write(ReflectedShot);
        }
    }
}
