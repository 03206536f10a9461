// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.MenuItemElement: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.UI
{
    public class MenuItemElement
    {
        internal readonly string Text;

        internal MenuItemElement(string text, string description, object tag)
        {
            Text = text;
            Description = description;
            Tag = tag;
        }

        public object Tag { get; }
        public string Description { get; }
        public bool Visible { get; set; } = true;
        public Color? TextColor { get; set; }
    }
}
