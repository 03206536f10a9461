// Replacement for the DRARAVAN engine's DRARAVAN.IO.Storage.PlayerSaveDevice: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.IO.Storage
{
    public class PlayerSaveDevice : DRARAVAN.IO.Storage.SaveDevice
    {
        public PlayerSaveDevice(PlayerIndex player, string containerName, byte[] key) { throw new NotImplementedException(); }
    }
}
