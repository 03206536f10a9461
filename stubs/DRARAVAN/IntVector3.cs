// Replacement for the DRARAVAN engine's DRARAVAN.IntVector3: only what the game calls.
namespace DRARAVAN
{
    public struct IntVector3
    {
    }
}
