// Replacement for the DRARAVAN engine's DRARAVAN.PlayerStats: only what the game calls.
using System;
using System.IO;

namespace DRARAVAN
{
    public abstract class PlayerStats
    {
        public abstract int Version { get; }
        public string GamerTag { get; set; }
        public void Load(BinaryReader reader) { throw new NotImplementedException(); }
        public void Save(BinaryWriter writer) { throw new NotImplementedException(); }
        protected abstract void SaveData(BinaryWriter writer);
        protected abstract void LoadData(BinaryReader reader, int version);
    }
}
