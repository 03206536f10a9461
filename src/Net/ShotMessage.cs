/*
 * Builds a reliable network message that tells the gamer passed to Send which gun scored a shot
 * and whether it was a headshot. Send fills an instance from GetSendInstance and hands it to
 * DoSend. SendData writes the gun ID as one byte and then the flag, and RecieveData reads them
 * back in that same order.
 */
using System.Linq;
using System.IO;

using DRARAVAN.Net;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Weapons;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    class AddPlayerShotPointsMessage : Message
    {
        public bool Headshot;
        public GunClass GunFiredFrom;
        private AddPlayerShotPointsMessage() { }
        public static void Send(LocalNetworkGamer from, NetworkGamer gamer, GunClass gun, bool headshot)
        {
            AddPlayerShotPointsMessage message = GetSendInstance<AddPlayerShotPointsMessage>();
            message.GunFiredFrom = gun;
            message.Headshot = headshot;
            message.DoSend(from, gamer);
        }
        protected override void RecieveData(BinaryReader reader)
        {
            // An ID with no entry throws, because GetGunType indexes the dictionary that
            // GunClass.Initialize fills.
            GunFiredFrom = GunClass.GetGunType((GunID)reader.ReadByte());
            Headshot = reader.ReadBoolean();
        }
        protected override void SendData(BinaryWriter writer)
        {
            writer.Write((byte)GunFiredFrom.ID);
            writer.Write(Headshot);
        }
        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable; }
        }
    }
}
