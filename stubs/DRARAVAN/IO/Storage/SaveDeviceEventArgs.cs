// Replacement for the DRARAVAN engine's DRARAVAN.IO.Storage.SaveDeviceEventArgs: only what the game calls.
namespace DRARAVAN.IO.Storage
{
    public class SaveDeviceEventArgs : System.EventArgs
    {
    }
}
