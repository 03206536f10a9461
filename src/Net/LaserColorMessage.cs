/*
 * Tells other gamers the sender's laser hue as a single float. It is carried in the player-update
 * category and sent reliably and in order. Send fills a pooled instance, and the base class then
 * calls SendData. On the remote side, RecieveData reads the value back.
 */
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics.PackedVector;

using DRARAVAN;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    class LaserColorMessage : ALW2Message
    {
        public float LaserHue;

        private LaserColorMessage() { }

        public static void Send(LocalNetworkGamer from, float laserHue)
        {
            LaserColorMessage _this = GetSendInstance<LaserColorMessage>();

            _this.LaserHue = laserHue;

            _this.DoSend(from);
        }

        /// <summary>
        /// InOrder together with Reliable means a later hue change cannot be overtaken by an
        /// earlier one, so receivers end up with the latest hue.
        /// </summary>
        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.InOrder | SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            // Reads the same 4-byte single that SendData writes. No range is enforced on the hue.
            this.LaserHue = reader.ReadSingle();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write(this.LaserHue);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }
    }
}
