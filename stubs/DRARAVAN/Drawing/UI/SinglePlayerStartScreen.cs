// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.SinglePlayerStartScreen: only what the game calls.
using System;

namespace DRARAVAN.Drawing.UI
{
    public class SinglePlayerStartScreen : DRARAVAN.Drawing.UI.Screen
    {
        public SinglePlayerStartScreen(bool drawBehind) : base(true, drawBehind) { throw new NotImplementedException(); }
        public string ClickSound { get; set; }
        public event EventHandler OnStartPressed;
    }
}
