// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.AchievementScreen<T>: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.UI
{
    public class AchievementScreen<T> : DRARAVAN.Drawing.UI.Screen where T : PlayerStats
    {
        public AchievementScreen(AchievementManager<T> manager, SpriteFont titleFont, SpriteFont descriptionFont, Texture2D dummyTexture) : base(true, false) { throw new NotImplementedException(); }
        public string ClickSound { get; set; }
    }
}
