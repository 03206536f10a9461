// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.SelectedMenuItemArgs: only what the game calls.
namespace DRARAVAN.Drawing.UI
{
    public class SelectedMenuItemArgs : System.EventArgs
    {
        internal SelectedMenuItemArgs(MenuItemElement menuItem)
        {
            MenuItem = menuItem;
        }

        public MenuItemElement MenuItem { get; }
    }
}
