// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.SinglePlayerStartScreen: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using DRARAVAN.Input;

namespace DRARAVAN.Drawing.UI
{
    public class SinglePlayerStartScreen : DRARAVAN.Drawing.UI.Screen
    {
        public SinglePlayerStartScreen(bool drawBehind) : base(true, drawBehind) { }

        public string ClickSound { get; set; }
        public event EventHandler OnStartPressed;

        internal override void ProcessInput(InputManager input, GameTime gameTime)
        {
            for (int i = 0; i < input.Controllers.Length; i++)
            {
                ControllerButtons pressed = input.Controllers[i].PressedButtons;
                if (pressed.Start)
                {
                    SelectedPlayerIndex = (PlayerIndex)i;
                    PlaySound(ClickSound);
                    OnStartPressed?.Invoke(this, EventArgs.Empty);
                    return;
                }
                if (pressed.B || pressed.Back)
                {
                    PlaySound(ClickSound);
                    PopMe();
                    return;
                }
            }
            base.ProcessInput(input, gameTime);
        }
    }
}
