// Replacement for the DRARAVAN engine's DRARAVAN.Security.Cryptography.MD5HashProvider: only what the game calls.
using System.Security.Cryptography;

namespace DRARAVAN.Security.Cryptography
{
    public class MD5HashProvider
    {
        public Hash Compute(byte[] data)
        {
            return new Hash(MD5.HashData(data));
        }
    }
}
