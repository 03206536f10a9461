/*
 * Network message carrying one grenade's state. Send fills an instance from GetSendInstance and
 * sends it reliably from a local gamer, and the receiving side rebuilds the fields in RecieveData.
 * SendData and RecieveData must keep the same field order and sizes, since the stream holds no
 * field tags.
 */
using System;
using Microsoft.Xna.Framework.Net;
using System.IO;
using Microsoft.Xna.Framework;
using DRARAVAN.IO;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.AvatarLaserWars2.Weapons;


namespace DRARAVAN.AvatarLaserWars2.Net
{
    class GrenadeStateMessage : ALW2Message
    {
        public int ID;
        public GrenadeState State;
        public Vector3 Location;
        public Vector3 Velocity;
        public GrenadeTypes Type;
        public TimeSpan CookTime;

        private GrenadeStateMessage()
        { }

        public static void Send(LocalNetworkGamer from, int id, Vector3 location, Vector3 velocity, GrenadeState state, GrenadeTypes type, TimeSpan cookTime)
        {
            GrenadeStateMessage message = GetSendInstance<GrenadeStateMessage>();
            message.ID = id;
            message.State = state;
            message.Location = location;
            message.Velocity = velocity;
            message.Type = type;
            message.CookTime = cookTime;
            message.DoSend(from);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }

        protected override Microsoft.Xna.Framework.Net.SendDataOptions SendDataOptions { get { return SendDataOptions.Reliable; } }

        protected override void RecieveData(System.IO.BinaryReader reader)
        {
            // ID, State and Type each travel as one byte, so values above 255 lose their high bits
            // under the default unchecked cast, e.g. ID 300 arrives as 44.
            ID = reader.ReadByte();
            State = (GrenadeState)reader.ReadByte();
            Location = reader.ReadVector3();
            Velocity = reader.ReadVector3();
            Type = (GrenadeTypes)reader.ReadByte();
            // Cook time is sent as a double of total seconds, so 1.5 s round-trips as 1.5.
            CookTime = TimeSpan.FromSeconds(reader.ReadDouble());
        }

        protected override void SendData(System.IO.BinaryWriter writer)
        {
            writer.Write((byte)ID);
            writer.Write((byte)State);
            writer.Write(Location);
            writer.Write(Velocity);
            writer.Write((byte)Type);
            writer.Write(CookTime.TotalSeconds);
        }
    }
}
