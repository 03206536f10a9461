using System;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    public class Shotgun : DRARAVAN.AvatarLaserWars2.Weapons.GunClass
    {
        public Shotgun(GunID gunID, Model model) : base(model) { throw new NotImplementedException(); }
    }
}
