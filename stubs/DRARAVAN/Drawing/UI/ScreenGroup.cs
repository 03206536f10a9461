// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.ScreenGroup: only what the game calls.
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Input;

namespace DRARAVAN.Drawing.UI
{
    public class ScreenGroup : DRARAVAN.Drawing.UI.Screen
    {
        List<Screen> _screens = new List<Screen>();

        // The game passes true for groups that sit over a sibling which must stay visible (menus over the attract scene, the HUD over the arena).
        public ScreenGroup(bool useGlow) : base(true, useGlow) { }

        public Screen CurrentScreen
        {
            get { lock (_screens) return _screens.Count == 0 ? null : _screens[_screens.Count - 1]; }
        }

        public void PushScreen(Screen screen)
        {
            Screen top;
            lock (_screens)
            {
                top = CurrentScreen;
                _screens.Add(screen);
                screen.Group = this;
            }
            if (top != null)
                top.OnLostFocus();
        }

        public Screen PopScreen()
        {
            Screen top = CurrentScreen;
            if (top != null)
                Remove(top);
            return top;
        }

        public bool Contains(Screen screen)
        {
            lock (_screens) return _screens.Contains(screen);
        }

        public void ShowDialogScreen(DialogScreen screen, ThreadStart callback)
        {
            screen.Closed = callback;
            PushScreen(screen);
            screen.PlaySound(screen.OpenSound);
        }

        internal void Remove(Screen screen)
        {
            lock (_screens)
            {
                if (!_screens.Remove(screen))
                    return;
                screen.Group = null;
            }
            screen.OnPoped();
        }

        Screen[] VisibleScreens()
        {
            lock (_screens)
            {
                int first = System.Math.Max(_screens.Count - 1, 0);
                while (first > 0 && _screens[first].DrawBehind)
                    first--;
                return _screens.GetRange(first, _screens.Count - first).ToArray();
            }
        }

        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            foreach (Screen screen in VisibleScreens())
                screen.Update(game, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            foreach (Screen screen in VisibleScreens())
                screen.Draw(device, spriteBatch, gameTime);
        }

        internal override void ProcessInput(InputManager input, GameTime gameTime)
        {
            base.ProcessInput(input, gameTime);
            Screen[] screens = VisibleScreens();
            for (int i = screens.Length - 1; i >= 0; i--)
                if (screens[i].AcceptInput)
                {
                    screens[i].ProcessInput(input, gameTime);
                    break;
                }
        }
    }
}
