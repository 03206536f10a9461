using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2
{
    public class ShieldBubble : DRARAVAN.Drawing.Entity
    {
        public ShieldBubble(AvatarLaserWars2Game game, Texture2D screenBackground, Player owner) { throw new NotImplementedException(); }
        public bool ShowShield { get; set; }
        public Color ShieldColor { get; set; }
        public void StopSound() { throw new NotImplementedException(); }
    }
}
