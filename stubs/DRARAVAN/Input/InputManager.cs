// Replacement for the DRARAVAN engine's DRARAVAN.Input.InputManager: only what the game calls.
namespace DRARAVAN.Input
{
    public class InputManager
    {
        public ControllerButtons ButtonsPressed { get; }
    }
}
