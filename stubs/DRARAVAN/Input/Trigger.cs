// Replacement for the DRARAVAN engine's DRARAVAN.Input.Trigger: only what the game calls.
namespace DRARAVAN.Input
{
    public struct Trigger
    {
        public bool Pressed;
        public bool Released;
        public bool Held;
    }
}
