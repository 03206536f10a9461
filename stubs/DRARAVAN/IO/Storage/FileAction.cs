// Replacement for the DRARAVAN engine's DRARAVAN.IO.Storage.FileAction: only what the game calls.
using System.IO;

namespace DRARAVAN.IO.Storage
{
    public delegate void FileAction(Stream stream);
}
