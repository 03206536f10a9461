// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame lacks.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class Guide
    {
        public static bool IsTrialMode { get; }
        public static bool IsVisible { get; }
        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients) { throw new NotImplementedException(); }
        public static void ShowMarketplace(PlayerIndex player) { throw new NotImplementedException(); }
        public static void ShowSignIn(int paneCount, bool onlineOnly) { throw new NotImplementedException(); }
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state) { throw new NotImplementedException(); }
        public static string EndShowKeyboardInput(IAsyncResult result) { throw new NotImplementedException(); }
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state) { throw new NotImplementedException(); }
    }
}
