// Replacement for the DRARAVAN engine's DRARAVAN.PromoCode: only what the game calls.
using System;
using DRARAVAN.IO.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN
{
    public class PromoCode
    {
        public bool Redeemed { get; }
        public string Reward { get; }
        public string FriendlyUserCode { get; }

        public class PromoCodeManager
        {
            public PromoCodeManager(SignedInGamer gamer, SaveDevice saveDevice) { throw new NotImplementedException(); }
            public PromoCode RegisterCode(string systemName, string reward, object tag) { throw new NotImplementedException(); }
            public void LoadCodes() { throw new NotImplementedException(); }
            public PromoCode GetDisplayCode(string name, string description, object tag) { throw new NotImplementedException(); }
            public void Redeem(PromoCode code) { throw new NotImplementedException(); }
            public PromoCode Redeem(string code, out string reason) { throw new NotImplementedException(); }
        }
    }
}
