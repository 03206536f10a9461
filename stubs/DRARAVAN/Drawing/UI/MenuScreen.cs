// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.MenuScreen: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.UI
{
    public class MenuScreen : DRARAVAN.Drawing.UI.Screen
    {
        public MenuScreen(SpriteFont font, Color textColor, Color selectedColor, bool drawBehind) : base(true, drawBehind) { throw new NotImplementedException(); }
        public string SelectSound { get; set; }
        public string ClickSound { get; set; }
        public int LineSpacing { get; set; }
        public VerticalAlignmentTypes VerticalAlignment { get; set; }
        public HorizontalAlignmentTypes HorizontalAlignment { get; set; }
        public Rectangle DrawArea { get; set; }
        public event EventHandler<SelectedMenuItemArgs> MenuItemSelected;
        public MenuItemElement AddMenuItem(string text, object tag) { throw new NotImplementedException(); }
        public MenuItemElement AddMenuItem(string text, string description, object tag) { throw new NotImplementedException(); }
        protected virtual void OnMenuItemFocus(MenuItemElement selectedControl) { throw new NotImplementedException(); }
    }
}
