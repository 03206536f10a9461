using System;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class ColorScreen : DRARAVAN.Drawing.UI.Screen
    {
        public ColorScreen() : base(true, false) { throw new NotImplementedException(); }
    }
}
