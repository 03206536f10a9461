// Replacement for the DRARAVAN engine's DRARAVAN.Input.ControllerButtons: only what the game calls.
namespace DRARAVAN.Input
{
    public struct ControllerButtons
    {
        public bool A;
        public bool B;
        public bool X;
        public bool Y;
        public bool Back;
        public bool Start;
        public bool LeftShoulder;
        public bool RightShoulder;
        public bool LeftTrigger;
        public bool RightTrigger;
        public bool LeftStick;
        public bool RightStick;
    }
}
