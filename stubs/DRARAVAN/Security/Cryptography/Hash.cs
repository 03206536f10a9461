// Replacement for the DRARAVAN engine's DRARAVAN.Security.Cryptography.Hash: only what the game calls.
namespace DRARAVAN.Security.Cryptography
{
    public class Hash
    {
        public byte[] Data { get; }
    }
}
