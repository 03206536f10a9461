/*
 * Sends the local player's chosen perk to other gamers as a single byte in the player-update
 * category, reliably and in order. Send reads the perk from the given Player. RecieveData casts
 * the byte back to the Perks enum.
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
using DRARAVAN.AvatarLaserWars2;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    class PlayerPerksMessage : ALW2Message
    {
        public Perks Perk;

        private PlayerPerksMessage() { }

        public static void Send(LocalNetworkGamer from, Player player)
        {
            PlayerPerksMessage _this = GetSendInstance<PlayerPerksMessage>();

            // Only the perk is taken from the player. No other player state travels in this
            // message.
            _this.Perk = player.Perk;
            _this.DoSend(from);
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.InOrder | SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            // The value is narrowed to one byte on the wire, so Perks values must stay within 0 to
            // 255 to come back unchanged. The received byte is cast without any range check.
            this.Perk = (Perks)reader.ReadByte();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write((byte)this.Perk);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }
    }
}
