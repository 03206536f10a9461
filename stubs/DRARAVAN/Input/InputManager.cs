// Replacement for the DRARAVAN engine's DRARAVAN.Input.InputManager: only what the game calls.
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing.UI;

namespace DRARAVAN.Input
{
    public class InputManager
    {
        internal GameController[] Controllers = { new GameController(PlayerIndex.One), new GameController(PlayerIndex.Two), new GameController(PlayerIndex.Three), new GameController(PlayerIndex.Four) };

        public ControllerButtons ButtonsPressed { get { return Controller.PressedButtons; } }

        internal GameController Controller { get { return Controllers[(int)(Screen.SelectedPlayerIndex ?? PlayerIndex.One)]; } }

        internal void Update()
        {
            foreach (GameController controller in Controllers)
                controller.Update();
        }
    }
}
