using System;
using System.IO;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class GrenadeHitPlayerMessage : DRARAVAN.Net.Message
    {
        public static void Send(LocalNetworkGamer from, NetworkGamer thrower, GrenadeTypes grenadeType) { throw new NotImplementedException(); }
        public GrenadeTypes GrenadeType { get; }
        protected override SendDataOptions SendDataOptions { get; }
        protected override void RecieveData(BinaryReader reader) { throw new NotImplementedException(); }
        protected override void SendData(BinaryWriter writer) { throw new NotImplementedException(); }
    }
}
