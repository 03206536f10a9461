// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.MenuItemElement: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.UI
{
    public class MenuItemElement
    {
        public object Tag { get; }
        public string Description { get; }
        public bool Visible { get; set; }
        public Color? TextColor { get; set; }
    }
}
