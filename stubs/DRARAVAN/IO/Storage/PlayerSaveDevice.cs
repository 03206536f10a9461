// Replacement for the DRARAVAN engine's DRARAVAN.IO.Storage.PlayerSaveDevice: only what the game calls.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.IO.Storage
{
    public class PlayerSaveDevice : DRARAVAN.IO.Storage.SaveDevice
    {
        public PlayerSaveDevice(PlayerIndex player, string containerName, byte[] key)
        {
            string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            _folder = Path.Combine(data, "AvatarLaserWars2", Gamer.SignedInGamers[player].Gamertag, containerName);
            _key = key;
        }
    }
}
