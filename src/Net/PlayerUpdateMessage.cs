/*
 * Carries one player's movement state from the local gamer, in order but unreliably, so it can be
 * resent often. Send reads position, rotation, velocity, torso pitch, stick input and three flags
 * from the local player. Apply writes them onto the remote copy and drives its animation from the
 * sent stick values.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.IO;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerUpdateMessage : ALW2Message
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Velocity;
        public Angle TorsoPitch;
        public Vector2 Movement;
        public bool Shouldering;
        public bool Sprint;
        public bool Dead;

        private PlayerUpdateMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, Player player, ALW2ControllerMapping input)
        {
            PlayerUpdateMessage message = GetSendInstance<PlayerUpdateMessage>();
            message.Position = player.LocalPosition;
            message.Rotation = player.LocalRotation;
            message.Velocity = player.PlayerPhysics.LocalVelocity;
            message.TorsoPitch = player.TorsoPitch;
            // A dead player sends zero movement, so remote copies get no stick input to animate
            // from.
            message.Movement = player.Dead ? Vector2.Zero : input.Movement;
            message.Shouldering = player.Shouldering;
            message.Sprint = player.Sprint;
            message.Dead = player.Dead;
            message.DoSend(from);
        }

        public void Apply(Player player)
        {
            // Remote copies are never in first-person mode; it is turned off when a packet
            // arrives.
            if (player.FPSMode)
            {
                player.FPSMode = false;
            }
            // These flags are set before UpdateAnimation is called, so anything it reads from them
            // already holds this packet's values.
            player.Shouldering = Shouldering;
            player.Sprint = Sprint;
            player.Dead = Dead;
            // Movement.Y is passed first and Movement.X second, matching UpdateAnimation's
            // parameter order.
            player.UpdateAnimation(Movement.Y, Movement.X, TorsoPitch, player._playerMode);
            player.LocalPosition = Position;
            player.LocalRotation = Rotation;
            player.PlayerPhysics.LocalVelocity = Velocity;
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.InOrder; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            Position = reader.ReadVector3();
            // Four floats in X, Y, Z, W order, matching both SendData and the Quaternion
            // constructor.
            Rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            Velocity = reader.ReadVector3();
            // Pitch travels as degrees, written from TorsoPitch.Degrees.
            TorsoPitch = Angle.FromDegrees(reader.ReadSingle());
            Movement = new Vector2(reader.ReadSingle(), reader.ReadSingle());
            Shouldering = reader.ReadBoolean();
            Sprint = reader.ReadBoolean();
            Dead = reader.ReadBoolean();
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write(Position);
            writer.Write(Rotation.X);
            writer.Write(Rotation.Y);
            writer.Write(Rotation.Z);
            writer.Write(Rotation.W);
            writer.Write(Velocity);
            writer.Write(TorsoPitch.Degrees);
            writer.Write(Movement.X);
            writer.Write(Movement.Y);
            writer.Write(Shouldering);
            writer.Write(Sprint);
            writer.Write(Dead);
        }
    }
}
