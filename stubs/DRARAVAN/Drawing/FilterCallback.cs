// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.FilterCallback<T>: only what the game calls.
namespace DRARAVAN.Drawing
{
    public delegate bool FilterCallback<T>(T item);
}
