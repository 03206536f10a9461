// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame lacks.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    // Billing stand-in: the game is unpaid (trial) unless a test sets SimulateTrialMode = false.
    // Dialogs finish at once with their default answer; a message box is written to the console.
    public class Guide
    {
        /// <summary>
        /// Defaults to true here, while XNA's SimulateTrialMode defaults to false.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        static DateTime _closesAt;
        static int _updatesLeft;

        // the marketplace and the invite panel show for a moment (three seconds and ten game updates) and close with nothing bought or sent
        public static bool IsVisible { get { return DateTime.UtcNow < _closesAt || _updatesLeft > 0; } }
        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients) { Show(); }
        public static void ShowMarketplace(PlayerIndex player) { Show(); }

        /// <summary>
        /// A second show while IsVisible does not throw here, unlike XNA, which throws
        /// GuideAlreadyVisibleException.
        /// </summary>
        static void Show()
        {
            _closesAt = DateTime.UtcNow.AddSeconds(3);
            _updatesLeft = 10;
        }

        // the game's update pumps the Guide, as XNA's gamer services dispatcher did
        internal static void Update()
        {
            if (_updatesLeft > 0)
                _updatesLeft--;
        }

        // signs the local profile back in if it signed out
        public static void ShowSignIn(int paneCount, bool onlineOnly) { Gamer.SignedInGamers.SignIn(); }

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
