// Replacement for the DRARAVAN engine's DRARAVAN.Security.Cryptography.MD5HashProvider: only what the game calls.
using System;

namespace DRARAVAN.Security.Cryptography
{
    public class MD5HashProvider
    {
        public Hash Compute(byte[] data) { throw new NotImplementedException(); }
    }
}
