// Replacement for the DRARAVAN engine's DRARAVAN.DRARAVANGame: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN
{
    public class DRARAVANGame : Game
    {
        public static DRARAVANGame Instance { get; }
        public DRARAVANGame(bool preferMultiSampling, Version version) { throw new NotImplementedException(); }
        public Version Version { get; }
        public bool PauseDuringGuide { get; set; }
        public bool ShowTitleSafeArea { get; set; }
        public float Brightness { get; set; }
        public Texture2D DummyTexture { get; }
        public ScreenGroup ScreenManager { get; }
        public NetworkSession CurrentNetworkSession { get; }
        public void StartGamerServices() { throw new NotImplementedException(); }
        protected virtual void SecondaryLoad() { throw new NotImplementedException(); }
        public void ShowMarketPlace() { throw new NotImplementedException(); }
        public void CrashGame(Exception e) { throw new NotImplementedException(); }
        public void LeaveGame() { throw new NotImplementedException(); }
        public void HostGame(NetworkSessionType sessionType, NetworkSessionProperties properties, IList<SignedInGamer> gamers, int maxPlayers, bool hostMigration, bool joinInProgress, SuccessCallback callback) { throw new NotImplementedException(); }
        public void JoinGame(AvailableNetworkSession session, SuccessCallback callback) { throw new NotImplementedException(); }
        public void JoinInvitedGame(IList<SignedInGamer> gamers, SuccessCallback callback) { throw new NotImplementedException(); }
        protected virtual void OnGamerJoined(NetworkGamer gamer) { throw new NotImplementedException(); }
        protected virtual void OnGamerLeft(NetworkGamer gamer) { throw new NotImplementedException(); }
        protected virtual void SendNetworkUpdates(NetworkSession session, GameTime gameTime) { throw new NotImplementedException(); }
        protected virtual void OnMessage(Message message) { throw new NotImplementedException(); }
        protected virtual void OnPlayerSignedOut(SignedInGamer gamer) { throw new NotImplementedException(); }
        public virtual void OnSessionEnded(NetworkSessionEndReason reason) { throw new NotImplementedException(); }
    }
}
