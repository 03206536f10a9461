/*
 * Announces a player to the session with their avatar description bytes, a flag asking peers to
 * respond, and their laser hue. Send copies these onto a pooled instance. SendData writes them as
 * a length-prefixed byte block followed by a bool and a float. RecieveData reads them back in the
 * same order and checks the length first.
 */
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.GamerServices;

using DRARAVAN;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerExistsMessage : ALW2Message
    {
        public byte[] AvatarDescriptionData;
        public bool RequestResponse;
        public float LaserHue;

        private PlayerExistsMessage() { }

        public static void Send(LocalNetworkGamer from,
            AvatarDescription description, bool requestResponse, float laserHue)
        {
            PlayerExistsMessage _this = GetSendInstance<PlayerExistsMessage>();
            // The caller's AvatarDescription must be non-null, because its Description bytes are
            // read immediately.
            _this.AvatarDescriptionData = description.Description;
            _this.RequestResponse = requestResponse;
            _this.LaserHue = laserHue;
            _this.DoSend(from);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.System; }
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.InOrder | SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            // The length prefix is checked against the bytes actually left in the stream before
            // allocating. For example, with a stream of length 100 at position 4, a count of 200
            // exceeds the remaining 96 and throws, and a negative count throws too. This relies on
            // the underlying stream exposing Length and Position.
            int count = reader.ReadInt32();
            if (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new EndOfStreamException("Avatar description length is out of range.");
            }
            this.AvatarDescriptionData = reader.ReadBytes(count);
            this.RequestResponse = reader.ReadBoolean();
            this.LaserHue = reader.ReadSingle();
        }

        protected override void SendData(BinaryWriter writer)
        {
            // The wire layout is an Int32 byte count, the raw description bytes, a one-byte bool,
            // then a 4-byte float. RecieveData must mirror this exact order.
            writer.Write(this.AvatarDescriptionData.Length);
            writer.Write(this.AvatarDescriptionData);
            writer.Write(this.RequestResponse);
            writer.Write(this.LaserHue);
        }
    }
}
