/*
 * Message announcing the local player's death, sent reliably and in order: it lists the IDs of
 * gamers who hit the player, the weapon that made the kill and whether a reflected shot did it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;
using System.IO;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerKilledMessage : Message
    {
        public List<byte> HitFromGamerIDs;
        public AllWeaponTypes KilledByWeapon;
        public bool KilledByReflectiveShot;

        protected override SendDataOptions SendDataOptions { get { return SendDataOptions.InOrder | SendDataOptions.Reliable; } }

        private PlayerKilledMessage()
        {}

        public static void Send(LocalNetworkGamer from, List<byte> hitFromGamers, AllWeaponTypes weapon, bool killedByReflectiveShot)
        {
            PlayerKilledMessage message = GetSendInstance<PlayerKilledMessage>();
            message.HitFromGamerIDs = hitFromGamers;
            message.KilledByWeapon = weapon;
            message.KilledByReflectiveShot = killedByReflectiveShot;
            message.DoSend(from);
        }

        protected override void RecieveData(BinaryReader reader)
        {
            // Wire layout is a count byte, that many ID bytes, a weapon byte and a boolean;
            // reading must follow the same order SendData writes.
            int count = reader.ReadByte();

            // A fresh list on each receive keeps IDs from an earlier message out of this one.
            HitFromGamerIDs = new List<byte>();
            for (int i = 0; i < count; i++)
            {
                HitFromGamerIDs.Add(reader.ReadByte());
            }

            KilledByWeapon = (AllWeaponTypes)reader.ReadByte();

            KilledByReflectiveShot = reader.ReadBoolean();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write((byte)HitFromGamerIDs.Count);
            for (int i = 0; i < HitFromGamerIDs.Count; i++)
            {
                writer.Write(HitFromGamerIDs[i]);
            }

            // AllWeaponTypes is narrowed to one byte here and cast back on receipt.
            writer.Write((byte)KilledByWeapon);

            writer.Write(KilledByReflectiveShot);
        }
    }
}
