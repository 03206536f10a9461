/*
 * Snapshots a player's state flags and two effect timers and sends them reliably and in order. On
 * the receiving side, Apply writes them onto the remote copy of that player. Timers travel as
 * remaining time rather than elapsed time. The receiver rebuilds each one as a fresh OneShotTimer
 * whose full length is the time that was left.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Net;
using DRARAVAN.Timers;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class PlayerStateMessage : ALW2Message
    {
        public bool Visible;
        public bool Reloading;
        public bool UsingGun;
        public bool SwitchGuns;
        public bool Shielded;
        public bool Cloak;
        public bool PlayGrenadeAnim;
        public bool ReadyToThrowGrenade;
        public bool PlayMeleeAnim;
        public TimeSpan FlashTimeLeft;
        public TimeSpan ConcussionTimeLeft;

        private PlayerStateMessage()
        {
        }

        public static void Send(LocalNetworkGamer from, Player player)
        {
            PlayerStateMessage message = GetSendInstance<PlayerStateMessage>();
            message.Visible = player.Visible;
            message.Reloading = player.Reloading;
            message.UsingGun = player.UsingGun;
            message.SwitchGuns = player.SwitchGuns;
            message.Shielded = player.Shielded;
            message.Cloak = player.Cloak;
            message.PlayGrenadeAnim = player.PlayGrenadeAnim;
            message.ReadyToThrowGrenade = player.ReadyToThrowGrenade;
            message.PlayMeleeAnim = player.PlayMeleeAnim;
            message.FlashTimeLeft = TimeLeft(player.FlashTimer);
            message.ConcussionTimeLeft = TimeLeft(player.ConcussionTimer);
            message.DoSend(from);
        }

        /// <summary>
        /// Returns the time left on a timer, or zero once it has expired. For example, a 3 second
        /// flash timer that is 1.2 seconds in sends 1.8 seconds.
        /// </summary>
        static TimeSpan TimeLeft(OneShotTimer timer)
        {
            return timer.Expired ? TimeSpan.Zero : timer.MaxTime - timer.ElaspedTime;
        }

        public void Apply(Player player)
        {
            player.Visible = Visible;
            // The avatar model is hidden or shown together with the player.
            player.Avatar.Visible = Visible;
            player.Reloading = Reloading;
            player.UsingGun = UsingGun;
            player.SwitchGuns = SwitchGuns;
            // Shielded and Cloak are assigned only when they change, so whatever their setters do
            // runs once per transition rather than on every packet.
            if (player.Shielded != Shielded)
            {
                player.Shielded = Shielded;
            }
            if (player.Cloak != Cloak)
            {
                player.Cloak = Cloak;
            }
            player.PlayGrenadeAnim = PlayGrenadeAnim;
            player.ReadyToThrowGrenade = ReadyToThrowGrenade;
            player.PlayMeleeAnim = PlayMeleeAnim;
            // The new timer's length is the sender's remaining time. So 1.8 seconds left on the
            // sender gives a 1.8 second timer here, counted from the moment the packet arrives.
            player.FlashTimer = new OneShotTimer(FlashTimeLeft);
            player.ConcussionTimer = new OneShotTimer(ConcussionTimeLeft);
        }

        public override MessageTypes MessageType
        {
            get { return MessageTypes.PlayerUpdate; }
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable | SendDataOptions.InOrder; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            // Read order must match SendData field for field: nine booleans, then two doubles.
            Visible = reader.ReadBoolean();
            Reloading = reader.ReadBoolean();
            UsingGun = reader.ReadBoolean();
            SwitchGuns = reader.ReadBoolean();
            Shielded = reader.ReadBoolean();
            Cloak = reader.ReadBoolean();
            PlayGrenadeAnim = reader.ReadBoolean();
            ReadyToThrowGrenade = reader.ReadBoolean();
            PlayMeleeAnim = reader.ReadBoolean();
            FlashTimeLeft = TimeSpan.FromSeconds(reader.ReadDouble());
            ConcussionTimeLeft = TimeSpan.FromSeconds(reader.ReadDouble());
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write(Visible);
            writer.Write(Reloading);
            writer.Write(UsingGun);
            writer.Write(SwitchGuns);
            writer.Write(Shielded);
            writer.Write(Cloak);
            writer.Write(PlayGrenadeAnim);
            writer.Write(ReadyToThrowGrenade);
            writer.Write(PlayMeleeAnim);
            // Durations are sent as seconds in a double; FromSeconds in RecieveData turns them
            // back into TimeSpans.
            writer.Write(FlashTimeLeft.TotalSeconds);
            writer.Write(ConcussionTimeLeft.TotalSeconds);
        }
    }
}
