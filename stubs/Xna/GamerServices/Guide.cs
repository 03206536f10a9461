// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame lacks.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    // Billing stand-in: the game is unpaid (trial) unless a test sets SimulateTrialMode = false.
    // Dialogs finish at once with their default answer; a message box is written to the console.
    public class Guide
    {
        public static bool SimulateTrialMode { get; set; } = true;
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        static DateTime _marketplaceClosesAt;

        // the marketplace shows for a moment and closes with nothing bought
        public static bool IsVisible { get { return DateTime.UtcNow < _marketplaceClosesAt; } }
        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients) { }
        public static void ShowSignIn(int paneCount, bool onlineOnly) { }
        public static void ShowMarketplace(PlayerIndex player) { _marketplaceClosesAt = DateTime.UtcNow.AddSeconds(3); }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return CompletedResult.Run(callback, state, defaultText);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)CompletedResult.End(result);
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
            return CompletedResult.Run(callback, state, focusButton);
        }
    }
}
