using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DRARAVAN.AvatarLaserWars2;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    /// <summary>Starts the game once, as Program does, on its own thread; keys reach it as SDL key events.</summary>
    public class GameFixture : IDisposable
    {
        public AvatarLaserWars2Game Game;
        private Thread _thread;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("alw2").FullName);
            _thread = new Thread(() =>
            {
                Game = new AvatarLaserWars2Game();
                Game.Run();
            }, 16 << 20);
            _thread.IsBackground = true;
            _thread.Start();
            WaitFor(() => Game != null && Game.FrontEnd != null && Game.ScreenManager.CurrentScreen == Game.FrontEnd, 120);
        }

        public void WaitFor(Func<bool> condition, double seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(20);
            }
        }

        public void Press(Keys key)
        {
            Send(0x300, key);
            Thread.Sleep(150);
            Send(0x301, key);
            Thread.Sleep(150);
        }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_PushEvent(byte[] sdlEvent);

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
                default: sym = key >= Keys.A && key <= Keys.Z ? 'a' + (key - Keys.A) : (int)key; break;
            }
            byte[] e = new byte[56];
            BitConverter.GetBytes(type).CopyTo(e, 0);
            e[12] = (byte)(type == 0x300 ? 1 : 0);
            BitConverter.GetBytes(sym).CopyTo(e, 20);
            SDL_PushEvent(e);
        }

        public void Dispose()
        {
            Game.Exit();
            _thread.Join(5000);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
