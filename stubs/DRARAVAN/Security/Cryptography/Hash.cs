// Replacement for the DRARAVAN engine's DRARAVAN.Security.Cryptography.Hash: only what the game calls.
namespace DRARAVAN.Security.Cryptography
{
    public class Hash
    {
        internal Hash(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
