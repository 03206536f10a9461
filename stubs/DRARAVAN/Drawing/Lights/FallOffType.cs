// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Lights.FallOffType: only what the game calls.
namespace DRARAVAN.Drawing.Lights
{
    public enum FallOffType
    {
        Linear = 0,
        Smooth = 1,
    }
}
