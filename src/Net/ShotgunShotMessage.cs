/*
 * Network message for one shotgun blast: eight target points plus a bounce count, sent reliably.
 * Send fills a send instance taken from Message.GetSendInstance, asking the HUD for a shooting
 * target with the given inaccuracy once per pellet, then calls DoSend. SendData writes the eight
 * vectors and then the bounce count. RecieveData reads them back in exactly that order, so the two
 * methods must change together.
 */
using System.Linq;
using DRARAVAN.Net;
using System.IO;
using DRARAVAN.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
namespace DRARAVAN.AvatarLaserWars2.Net
{
    class ShotgunShotMessage : ALW2Message
    {
        public int Bounces = 0;
        /// <summary>
        /// Fixed at 8 entries; the send, write and read loops all assume this length.
        /// </summary>
        public Vector3[] ShootingAt = new Vector3[8];

        private ShotgunShotMessage() { }

        public static void Send(LocalNetworkGamer from, Angle Innaccuracy, int bounces)
        {
            ShotgunShotMessage msg = Message.GetSendInstance<ShotgunShotMessage>();
            for (int i = 0; i < 8; ++i)
            {
                // Each of the 8 entries comes from its own call to the HUD, so each pellet gets
                // its own target point.
                msg.ShootingAt[i] = AvatarLaserWars2Game.Instance.GameScreen.HUD.GetShootingTarget(Innaccuracy);
            }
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

        protected override void RecieveData(System.IO.BinaryReader reader)
        {
            for (int i = 0; i < 8; ++i)
            {
                // Reading must mirror SendData: eight Vector3 values, then one Int32.
                ShootingAt[i] = reader.ReadVector3();
            }
            Bounces = reader.ReadInt32();
        }

        protected override void SendData(System.IO.BinaryWriter writer)
        {
            for (int i = 0; i < 8; ++i)
            {
                writer.Write(ShootingAt[i]);
            }
            writer.Write(Bounces);
        }
    }
}
