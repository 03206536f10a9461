using System;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class ALWCreditsScreen : DRARAVAN.Drawing.UI.Screen
    {
        public ALWCreditsScreen(AvatarLaserWars2Game game) : base(true, false) { throw new NotImplementedException(); }
    }
}
