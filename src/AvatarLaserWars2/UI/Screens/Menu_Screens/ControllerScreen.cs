using System;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class ControllerScreen : DRARAVAN.Drawing.UI.Screen
    {
        public ControllerScreen(AvatarLaserWars2Game game, bool inGame) : base(true, false) { throw new NotImplementedException(); }
    }
}
