// Replacement for the DRARAVAN engine's DRARAVAN.Input.InputEventArgs: only what the game calls.
namespace DRARAVAN.Input
{
    public class InputEventArgs : System.EventArgs
    {
        internal InputEventArgs(InputManager inputManager)
        {
            InputManager = inputManager;
        }

        public InputManager InputManager { get; }
    }
}
