// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.ScreenGroup: only what the game calls.
using System;
using System.Threading;

namespace DRARAVAN.Drawing.UI
{
    public class ScreenGroup : DRARAVAN.Drawing.UI.Screen
    {
        public ScreenGroup(bool useGlow) : base(true, false) { throw new NotImplementedException(); }
        public Screen CurrentScreen { get; }
        public void PushScreen(Screen screen) { throw new NotImplementedException(); }
        public Screen PopScreen() { throw new NotImplementedException(); }
        public bool Contains(Screen screen) { throw new NotImplementedException(); }
        public void ShowDialogScreen(DialogScreen screen, ThreadStart callback) { throw new NotImplementedException(); }
    }
}
