using System;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class SettingsMenu : DRARAVAN.Drawing.UI.Screen
    {
        public SettingsMenu(AvatarLaserWars2Game game) : base(true, false) { throw new NotImplementedException(); }
    }
}
