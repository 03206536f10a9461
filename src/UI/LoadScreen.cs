using System;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class LoadScreen : DRARAVAN.Drawing.UI.Screen
    {
        public LoadScreen(Texture2D image) : base(true, false) { throw new NotImplementedException(); }
        public bool Finished { get; }
    }
}
