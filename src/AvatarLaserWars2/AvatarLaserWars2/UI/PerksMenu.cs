using System;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class PerksMenu : DRARAVAN.Drawing.UI.Screen
    {
        public PerksMenu(AvatarLaserWars2Game game) : base(true, false) { throw new NotImplementedException(); }
        public bool PerkUnlocked(Perks perk) { throw new NotImplementedException(); }
    }
}
