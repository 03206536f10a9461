// Replacement for the DRARAVAN engine's DRARAVAN.DRARAVANGame: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using DRARAVAN.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN
{
    public class DRARAVANGame : Game
    {
        SpriteBatch _spriteBatch;
        InputManager _input = new InputManager();

        public static DRARAVANGame Instance { get; private set; }

        public DRARAVANGame(bool preferMultiSampling, Version version)
        {
            Instance = this;
            Version = version;
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = preferMultiSampling;
            Content.RootDirectory = "Content";
            ScreenManager = new ScreenGroup(false);
        }

        public Version Version { get; }
        public bool PauseDuringGuide { get; set; }
        public bool ShowTitleSafeArea { get; set; }
        public float Brightness { get; set; }
        public Texture2D DummyTexture { get; private set; }
        public ScreenGroup ScreenManager { get; }
        public NetworkSession CurrentNetworkSession { get; private set; }

        public void StartGamerServices()
        {
            GC.KeepAlive(Gamer.SignedInGamers);
            SignedInGamer.SignedOut += delegate(object sender, SignedOutEventArgs e) { OnPlayerSignedOut(e.Gamer); };
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            DummyTexture = new Texture2D(GraphicsDevice, 1, 1);
            DummyTexture.SetData(new[] { Color.White });
            TaskScheduler.QueueUserWorkItem(delegate
            {
                try
                {
                    SecondaryLoad();
                }
                catch (Exception e)
                {
                    CrashGame(e);
                }
            }, null);
        }

        protected virtual void SecondaryLoad() { }

        public void ShowMarketPlace()
        {
            Guide.ShowMarketplace(Screen.SelectedPlayerIndex ?? PlayerIndex.One);
        }

        public void CrashGame(Exception e)
        {
            Console.Error.WriteLine(e);
            Environment.ExitCode = 1;
            Exit();
        }

        protected override void Update(GameTime gameTime)
        {
            GraphicsResourceReleaser.Update(GraphicsDevice);
            Guide.Update();
            _input.Update();
            NetworkSession session = CurrentNetworkSession;
            if (session != null)
            {
                SendNetworkUpdates(session, gameTime);
                session.Update();
                ReceiveMessages();
            }
            if (!PauseDuringGuide || !Guide.IsVisible)
            {
                ScreenManager.ProcessInput(_input, gameTime);
                ScreenManager.Update(this, gameTime);
            }
            base.Update(gameTime);
        }

        void ReceiveMessages()
        {
            for (int i = 0; CurrentNetworkSession != null && i < CurrentNetworkSession.LocalGamers.Count; i++)
            {
                LocalNetworkGamer gamer = CurrentNetworkSession.LocalGamers[i];
                while (CurrentNetworkSession != null && gamer.IsDataAvailable)
                {
                    OnMessage(Message.Receive(gamer));
                }
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            ScreenManager.Draw(GraphicsDevice, _spriteBatch, gameTime);
            Rectangle screen = GraphicsDevice.Viewport.Bounds, safe = GraphicsDevice.Viewport.TitleSafeArea;
            _spriteBatch.Begin(SpriteSortMode.Deferred, Brightness > 0 ? BlendState.Additive : BlendState.AlphaBlend);
            if (Brightness != 0)
                _spriteBatch.Draw(DummyTexture, screen, Brightness > 0 ? new Color(1f, 1f, 1f, Brightness) : Color.Black * -Brightness);
            if (ShowTitleSafeArea)
            {
                _spriteBatch.Draw(DummyTexture, new Rectangle(safe.Left, safe.Top, safe.Width, 2), Color.Red);
                _spriteBatch.Draw(DummyTexture, new Rectangle(safe.Left, safe.Bottom - 2, safe.Width, 2), Color.Red);
                _spriteBatch.Draw(DummyTexture, new Rectangle(safe.Left, safe.Top, 2, safe.Height), Color.Red);
                _spriteBatch.Draw(DummyTexture, new Rectangle(safe.Right - 2, safe.Top, 2, safe.Height), Color.Red);
            }
            _spriteBatch.End();
            base.Draw(gameTime);
        }

        public void LeaveGame()
        {
            NetworkSession session = CurrentNetworkSession;
            CurrentNetworkSession = null;
            if (session != null)
                session.Dispose();
        }

        public void HostGame(NetworkSessionType sessionType, NetworkSessionProperties properties, IList<SignedInGamer> gamers, int maxPlayers, bool hostMigration, bool joinInProgress, SuccessCallback callback)
        {
            OpenSession(delegate { return NetworkSession.Create(sessionType, gamers, maxPlayers, 0, properties); }, callback);
        }

        public void JoinGame(AvailableNetworkSession session, SuccessCallback callback)
        {
            OpenSession(delegate { return NetworkSession.Join(session); }, callback);
        }

        public void JoinInvitedGame(IList<SignedInGamer> gamers, SuccessCallback callback)
        {
            OpenSession(delegate { return NetworkSession.JoinInvited(gamers); }, callback);
        }

        void OpenSession(Func<NetworkSession> open, SuccessCallback callback)
        {
            NetworkSession session = null;
            try
            {
                session = open();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            if (session != null)
            {
                session.GamerJoined += delegate(object sender, GamerJoinedEventArgs e) { OnGamerJoined(e.Gamer); };
                session.GamerLeft += delegate(object sender, GamerLeftEventArgs e) { OnGamerLeft(e.Gamer); };
                session.SessionEnded += delegate(object sender, NetworkSessionEndedEventArgs e) { OnSessionEnded(e.EndReason); };
                CurrentNetworkSession = session;
            }
            if (callback != null)
                callback(session != null);
        }

        protected virtual void OnGamerJoined(NetworkGamer gamer) { }
        protected virtual void OnGamerLeft(NetworkGamer gamer) { }
        protected virtual void SendNetworkUpdates(NetworkSession session, GameTime gameTime) { }
        protected virtual void OnMessage(Message message) { }
        protected virtual void OnPlayerSignedOut(SignedInGamer gamer) { }
        public virtual void OnSessionEnded(NetworkSessionEndReason reason) { }
    }
}
