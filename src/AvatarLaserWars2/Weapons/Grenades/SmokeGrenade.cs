using System;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class SmokeGrenade : DRARAVAN.AvatarLaserWars2.Weapons.Grenades.Grenade
    {
        public SmokeGrenade(Player shooter) { throw new NotImplementedException(); }
    }
}
