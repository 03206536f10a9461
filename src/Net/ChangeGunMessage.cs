/*
 * Network message that tells other machines which gun a local gamer has switched to. It is sent
 * reliably under the player update message type and carries only the gun ID, written as a 16-bit
 * value.
 */
using System.Linq;
using DRARAVAN.AvatarLaserWars2.Achievements;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    class ChangeGunMessage : ALW2Message
    {
        public GunID gunID;

        private ChangeGunMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, GunID gun)
        {
            // The instance comes from Message.GetSendInstance rather than a constructor, which is
            // private. The gun field must be set before DoSend, which serialises it through
            // SendData.
            ChangeGunMessage message = Message.GetSendInstance<ChangeGunMessage>();
            message.gunID = gun;
            message.DoSend(from);
        }

        public override MessageTypes MessageType
        {
            get
            {
                return MessageTypes.PlayerUpdate;
            }
        }
        protected override Microsoft.Xna.Framework.Net.SendDataOptions SendDataOptions
        {
            get
            {
                return SendDataOptions.Reliable;
            }
        }
        protected override void RecieveData(BinaryReader reader)
        {
            // Reading must mirror SendData: a short in the same position. Every GunID value
            // therefore has to fit in 16 bits.
            gunID = (GunID)reader.ReadInt16();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write((short)gunID);
        }
    }
}
