// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UpdateEventArgs: only what the game calls.
namespace DRARAVAN.Drawing
{
    public class UpdateEventArgs : System.EventArgs
    {
    }
}
