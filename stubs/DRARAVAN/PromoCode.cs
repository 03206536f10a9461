// Replacement for the DRARAVAN engine's DRARAVAN.PromoCode: only what the game calls.
using DRARAVAN.IO.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN
{
    public class PromoCode
    {
        public bool Redeemed { get; private set; }
        public string Reward { get; private set; }
        public string FriendlyUserCode { get; private set; }

        // Licence server stand-in: it accepts no code and holds no redeemed code, so nothing
        // read at start (no file, no setting) can mark a code redeemed.
        public class PromoCodeManager
        {
            public PromoCodeManager(SignedInGamer gamer, SaveDevice saveDevice) { }

            public PromoCode RegisterCode(string systemName, string reward, object tag)
            {
                return new PromoCode { Reward = reward };
            }

            // the licence record has no redeemed code to load
            public void LoadCodes() { }

            // codes for other games come from the server too: none to give
            public PromoCode GetDisplayCode(string name, string description, object tag)
            {
                return new PromoCode { Reward = description, FriendlyUserCode = "Not Available" };
            }

            // the game's own grant (FrontEndScreen.RedeemCode, which nothing calls): this session only
            public void Redeem(PromoCode code)
            {
                code.Redeemed = true;
            }

            public PromoCode Redeem(string code, out string reason)
            {
                reason = "This code is not recognised.";
                return null;
            }
        }
    }
}
