using System;
using Microsoft.Xna.Framework;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.Avatars;

namespace DRARAVAN.AvatarLaserWars2.AttractMode
{
    public class AttractPlayer : DRARAVAN.Avatars.Avatar
    {
        public AttractPlayer(int avatarNumber) : base(Avatar.DefaultDescription) { throw new NotImplementedException(); }
        public GunEntity GunEntityInHand { get; }
        public Color LaserColor { get; }
    }
}
