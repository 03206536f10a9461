/*
 * Carries one gun shot over the network: the point fired at and the bounce count. Send fills an
 * instance obtained from Message.GetSendInstance and hands it to DoSend, with reliable delivery
 * requested. The private constructor means other code cannot create instances with new.
 */
using System.Linq;
using DRARAVAN.Net;
using Microsoft.Xna.Framework.Net;
using System.IO;
using Microsoft.Xna.Framework;
using DRARAVAN.IO;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.AvatarLaserWars2.UI;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    class GunShotMessage : ALW2Message
    {
        public Vector3 ShootingAt;
        public int Bounces;
        private GunShotMessage()
        {

        }

        public static void Send(LocalNetworkGamer from, Vector3 shootingAt,int bounces)
        {
            GunShotMessage msg = Message.GetSendInstance<GunShotMessage>();
            msg.ShootingAt = shootingAt;
            msg.Bounces = bounces;
            msg.DoSend(from);
        }



        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }

        protected override SendDataOptions SendDataOptions
        {
            get
            {
                return SendDataOptions.Reliable;
            }
        }
        /// <summary>
        /// Reads in the same order SendData writes, Vector3 then Int32, so any new field must go
        /// into both at the same position.
        /// </summary>
        protected override void RecieveData(BinaryReader reader)
        {
            ShootingAt = reader.ReadVector3();
            Bounces = reader.ReadInt32();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write(ShootingAt);
            writer.Write(Bounces);
        }
    }
}
