using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DRARAVAN.Avatars;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("AvatarLaserWars2.Tests.CollectionsByName", "AvatarLaserWars2.Tests")]

namespace AvatarLaserWars2.Tests
{
    /// <summary>Starts the game once for all tests, as Program does, on its own thread; keys reach it as SDL key events.</summary>
    public class GameFixture
    {
        /// <summary>
        /// Built on first use and then shared by every test in the process, so the game starts only
        /// once.
        /// </summary>
        static readonly Lazy<GameFixture> _shared = new Lazy<GameFixture>(() => new GameFixture());
        public static GameFixture Shared { get { return _shared.Value; } }

        public AvatarLaserWars2Game Game;
        public Thread GameThread;
        public TimeSpan LoadScreenShownFor;
        int _frames;

        public GameFixture()
        {
            // This must be set before the game thread starts. Whatever the game keeps under the
            // XDG data directory then starts out empty on every run.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("alw2").FullName);
            // The game runs on its own thread so that tests can block while it keeps updating. The
            // size asks for a 16 MiB stack (16 << 20 = 16,777,216 bytes).
            GameThread = new Thread(() =>
            {
                Game = new AvatarLaserWars2Game();
                Game.Run();
            }, 16 << 20);
            // A background thread does not keep the test process alive after the runner finishes.
            GameThread.IsBackground = true;
            GameThread.Start();
            // Game is assigned on the other thread, so the null checks cover the moments before it
            // and its ScreenManager exist.
            WaitFor(() => Game != null && Game.ScreenManager != null && Game.ScreenManager.CurrentScreen is LoadScreen, 60);
            Stopwatch shown = Stopwatch.StartNew();
            // The stopwatch runs from the first sight of the load screen until the front end takes
            // over, and that span becomes LoadScreenShownFor.
            WaitFor(() => Game.ScreenManager.CurrentScreen == Game.FrontEnd, 120);
            LoadScreenShownFor = shown.Elapsed;
            // Counts updates so that Frames can wait on them. It is hooked only after loading, so
            // the count starts at the front end.
            Game.ScreenManager.Updating += delegate { Interlocked.Increment(ref _frames); };
        }

        public Screen Top { get { return Game.FrontEnd._uiGroup.CurrentScreen; } }
        public Screen GameTop { get { GameScreen screen = Game.GameScreen; return screen == null ? null : screen._uiGroup.CurrentScreen; } }

        /// <summary>Leaves a match through the pause menu, then backs out with B until the main menu shows, pressing Start on the title screen.</summary>
        public MainMenu ToMainMenu()
        {
            // Bounded at 10 rounds, so an unexpected screen ends at the WaitFor timeout instead of
            // looping forever.
            for (int i = 0; i < 10 && Game.GameScreen != null; i++)
            {
                // Matched by type name rather than by type.
                if (GameTop != null && GameTop.GetType().Name == "InGameMenu")
                    Choose((MenuScreen)GameTop, InGameMenuItems.Quit);
                else
                    Press(GameTop is InGameHUD || GameTop is SummaryScreen ? Keys.Enter : Keys.Back);
            }
            WaitFor(() => Game.GameScreen == null);
            // The title screen is left with Enter and every other screen with Back, for at most 10
            // presses.
            for (int i = 0; i < 10 && !(Top is MainMenu); i++)
                Press(Top is StartScreen ? Keys.Enter : Keys.Back);
            WaitFor(() => Top is MainMenu);
            return (MainMenu)Top;
        }

        /// <summary>Starts Practice from the main menu if no match is on, closes what covers the arena and spawns.</summary>
        public InGameHUD ToArena()
        {
            if (Game.GameScreen == null)
            {
                Choose(ToMainMenu(), MainMenuItems.PlayLocally);
                WaitFor(() => GameTop is SummaryScreen);
            }
            // Leaves the summary with Space and closes anything else with Back, until the local
            // player is playing on the HUD.
            for (int i = 0; i < 10 && !(GameTop is InGameHUD && Game.CurrentGameState == GameState.Playing); i++)
                Press(GameTop is SummaryScreen ? Keys.Space : Keys.Back);
            WaitFor(() => GameTop is InGameHUD && Game.CurrentGameState == GameState.Playing);
            return (InGameHUD)GameTop;
        }

        /// <summary>Moves the menu's focus to the item with this tag with the D-pad and selects it with A.</summary>
        public void Choose(MenuScreen menu, object tag)
        {
            // The focus index and the items are private to MenuScreen, so reflection reads them
            // again after every press.
            FieldInfo selected = typeof(MenuScreen).GetField("_selected", BindingFlags.NonPublic | BindingFlags.Instance);
            IList<MenuItemElement> items = (IList<MenuItemElement>)typeof(MenuScreen).GetField("_items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
            // At most one press per item, so a tag that is not in the menu ends at the Assert
            // rather than cycling for ever.
            for (int i = 0; i < items.Count && !items[(int)selected.GetValue(menu)].Tag.Equals(tag); i++)
                Press(Keys.K);
            Assert.Equal(tag, items[(int)selected.GetValue(menu)].Tag);
            Press(Keys.Space);
        }

        /// <summary>Joins another gamer to the one open session of the game's kind and, unless told not to, says hello as the game itself does and waits for the game to add its player.</summary>
        public Remote Join(string gamertag, bool hello = true)
        {
            NetworkSessionType type = Game.CurrentNetworkSession.SessionType;
            // Single() throws unless exactly one session of this type can be found.
            Remote r = new Remote(this, () => NetworkSession.Join(NetworkSession.Find(type, null, null).Single(), gamertag));
            if (hello)
            {
                r.Hello(true);
                WaitFor(() => r.InGame != null);
            }
            return r;
        }

        public void WaitFor(Func<bool> condition, double seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                // The assertion fails the test on timeout. The check runs every 20 ms, so a
                // condition is seen at most about 20 ms late.
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>Holds the key down for two frames, then lets it go for two.</summary>
        public void Press(Keys key)
        {
            // 0x300 and 0x301 are SDL's key-down and key-up event types. Two frames each way let
            // the game's input polling see both edges.
            Send(0x300, key);
            Frames(2);
            Send(0x301, key);
            Frames(2);
        }

        public void Hold(Keys key)
        {
            Send(0x300, key);
            Frames(2);
        }

        public void Release(Keys key)
        {
            Send(0x301, key);
            Frames(2);
        }

        public void OnGame(Action action)
        {
            OnGame(() => { action(); return 0; });
        }

        /// <summary>Runs the code on the game thread between two updates and hands back its result.</summary>
        public T OnGame<T>(Func<T> code)
        {
            // On the game thread itself, waiting for the next update would never end, so the code
            // runs at once instead.
            if (Thread.CurrentThread == GameThread)
                return code();
            T result = default(T);
            Exception error = null;
            bool done = false;
            EventHandler<UpdateEventArgs> run = null;
            run = delegate
            {
                // The handler unhooks itself first so that it runs exactly once.
                Game.ScreenManager.Updating -= run;
                try { result = code(); }
                catch (Exception e) { error = e; }
                done = true;
            };
            Game.ScreenManager.Updating += run;
            WaitFor(() => done);
            if (error != null)
                throw new Exception("on the game thread", error);
            return result;
        }

        public void Frames(int count)
        {
            // Counts from the current update. If the game thread has ended, the wait stops instead
            // of timing out.
            int end = _frames + count;
            WaitFor(() => _frames >= end || !GameThread.IsAlive);
        }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_PushEvent(byte[] sdlEvent);

        /// <summary>
        /// Builds an SDL2 SDL_KeyboardEvent in a 56-byte SDL_Event: type at 0, state at 12 (1
        /// pressed, 0 released) and the keycode's sym at 20.
        /// </summary>
        private static void Send(int type, Keys key)
        {
            int sym;
            switch (key)
            {
                case Keys.Enter: sym = 13; break;
                case Keys.Up: sym = 0x40000052; break;
                case Keys.Down: sym = 0x40000051; break;
                case Keys.Left: sym = 0x40000050; break;
                case Keys.Right: sym = 0x4000004F; break;
                case Keys.LeftShift: sym = 0x400000E1; break;
                // SDL keycodes for letters are the lowercase ASCII codes. For example, Keys.C
                // becomes 'a' + 2 = 99. Any other key passes through its Keys value.
                default: sym = key >= Keys.A && key <= Keys.Z ? 'a' + (key - Keys.A) : (int)key; break;
            }
            byte[] e = new byte[56];
            BitConverter.GetBytes(type).CopyTo(e, 0);
            e[12] = (byte)(type == 0x300 ? 1 : 0);
            BitConverter.GetBytes(sym).CopyTo(e, 20);
            SDL_PushEvent(e);
        }

    }

    /// <summary>
    /// Another gamer in this process, as a remote client's game would be: every frame it reads its own view of the session,
    /// keeps what the others sent it and, like the game's victim code, pays the shooter for each hit it takes; once it stands
    /// in the arena, it tells the others where it is every frame.
    /// </summary>
    public class Remote : IDisposable
    {
        public NetworkSession Session;
        public Player Player;
        readonly GameFixture _f;
        readonly List<Message> _got = new List<Message>();

        public Remote(GameFixture f, Func<NetworkSession> open)
        {
            _f = f;
            // The session is created on the game thread, which also updates it.
            Session = f.OnGame(open);
            // Step then runs on the game thread once per frame, until Dispose unhooks it.
            f.Game.ScreenManager.Updating += Step;
        }

        public LocalNetworkGamer Gamer { get { return Session.LocalGamers[0]; } }
        public NetworkGamer Host { get { return Session.AllGamers.First(g => g.IsHost); } }

        /// <summary>The player the game made for this gamer, if it has one.</summary>
        public Player InGame
        {
            get
            {
                return _f.OnGame(() =>
                {
                    NetworkSession session = _f.Game.CurrentNetworkSession;
                    // The game's session has its own gamer objects, so this gamer is matched there
                    // by Id.
                    NetworkGamer gamer = session == null ? null : session.AllGamers.FirstOrDefault(g => g.Id == Gamer.Id);
                    return gamer == null ? null : gamer.Tag as Player;
                });
            }
        }

        public List<T> Got<T>()
        {
            // _got is filled on the game thread and read here on the test thread, hence the lock.
            lock (_got)
                return _got.OfType<T>().ToList();
        }

        public List<string> GotNames()
        {
            lock (_got)
                return _got.Select(m => m.GetType().Name).ToList();
        }

        public bool Saw<T>(Func<T, bool> match)
        {
            return Got<T>().Any(match);
        }

        // The game's internal messages, sent through their own static Send.
        public static void Send(string message, params object[] args)
        {
            // These message types are not referenced directly, so the type is looked up by name in
            // the game's assembly and its static Send is invoked with args in order.
            typeof(PlayerHitMessage).Assembly.GetType("DRARAVAN.AvatarLaserWars2.Net." + message).GetMethod("Send").Invoke(null, args);
        }

        public void Hello(bool requestResponse)
        {
            _f.OnGame(() => PlayerExistsMessage.Send(Gamer, Avatar.DefaultDescription, requestResponse, 0.3f));
        }

        /// <summary>Stands this far in front of the local player, facing them, and says so.</summary>
        public void Stand(float ahead)
        {
            _f.OnGame(() =>
            {
                Player me = _f.Game.LocalPlayer;
                Player player = new Player(Gamer, Avatar.DefaultDescription, Color.Red);
                player.LocalPosition = me.LocalPosition + Vector3.Transform(Vector3.Forward, me.LocalRotation) * ahead;
                player.LocalRotation = me.LocalRotation * Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.Pi);
                PlayerStateMessage.Send(Gamer, player);
                Player = player;
            });
        }

        void Step(object sender, EventArgs e)
        {
            if (Session.IsDisposed)
                return;
            Session.Update();
            while (Gamer.IsDataAvailable)
            {
                Message m = Message.Receive(Gamer);
                // Skips messages this client sent itself, so only what others sent is kept.
                if (m.Sender.IsLocal)
                    continue;
                lock (_got)
                    _got.Add(m);
                PlayerHitMessage hit = m as PlayerHitMessage;
                if (hit != null)
                    Send("AddPlayerShotPointsMessage", Gamer, Host, hit.GunFiredFrom, hit.Headshot);
            }
            if (Player != null)
                PlayerUpdateMessage.Send(Gamer, Player, new ALW2ControllerMapping());
        }

        /// <summary>Fires a bolt at the local player's chest and, as the shooter's client does, reports the hit.</summary>
        public void Shoot(bool headshot)
        {
            Send("GunShotMessage", Gamer, _f.Game.LocalPlayer.LocalPosition + new Vector3(0, 1.2f, 0), 0);
            PlayerHitMessage.Send(Gamer, Host, Player.CurrentGun, headshot, false);
        }

        /// <summary>Reports its own tag, as a victim's game does, with the ids of the gamers who hit it.</summary>
        public void Die(params byte[] hitFrom)
        {
            PlayerKilledMessage.Send(Gamer, hitFrom.ToList(), AllWeaponTypes.AssaultRifle, false);
        }

        /// <summary>Reports being tagged by the local player, and waits for the game to count each tag.</summary>
        public void TaggedBy(int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                // The count is read before the tag is sent, so the wait needs exactly one more
                // kill.
                int kills = _f.Game.LocalPlayer.Kills;
                _f.OnGame(() => Die(_f.Game.MyNetworkGamer.Id));
                _f.WaitFor(() => _f.Game.LocalPlayer.Kills == kills + 1);
            }
        }

        /// <summary>Throws a grenade of this kind at the spot and sets it off at once.</summary>
        public void Grenade(GrenadeTypes type, Vector3 at)
        {
            // Both messages carry the same grenade id, so the Explode applies to the grenade just
            // created.
            Send("GrenadeStateMessage", Gamer, 7, at, Vector3.Zero, GrenadeState.Create, type, TimeSpan.Zero);
            Send("GrenadeStateMessage", Gamer, 7, at, Vector3.Zero, GrenadeState.Explode, type, TimeSpan.Zero);
        }

        public void Dispose()
        {
            _f.OnGame(() =>
            {
                // Unhooked in the same game-thread call that disposes the session, so Step never
                // runs after this.
                _f.Game.ScreenManager.Updating -= Step;
                Session.Dispose();
            });
        }
    }

    /// <summary>Runs the collections by name, so that "Zz Exit", which quits the game, runs last.</summary>
    public class CollectionsByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            // Ordinal order puts "Zz Exit" after any name that starts with an uppercase letter or
            // a digit. A name starting with a lowercase letter would still sort after it.
            return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
        }
    }
}
