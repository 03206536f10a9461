// Replacement for the DRARAVAN engine's DRARAVAN.SuccessCallback: only what the game calls.
namespace DRARAVAN
{
    public delegate void SuccessCallback(bool success);
}
