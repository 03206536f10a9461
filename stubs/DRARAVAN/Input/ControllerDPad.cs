// Replacement for the DRARAVAN engine's DRARAVAN.Input.ControllerDPad: only what the game calls.
namespace DRARAVAN.Input
{
    public struct ControllerDPad
    {
        public bool Up;
        public bool Down;
        public bool Left;
        public bool Right;
    }
}
