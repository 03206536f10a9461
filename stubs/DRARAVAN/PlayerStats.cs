// Replacement for the DRARAVAN engine's DRARAVAN.PlayerStats: only what the game calls.
using System.IO;

namespace DRARAVAN
{
    public abstract class PlayerStats
    {
        public abstract int Version { get; }
        public string GamerTag { get; set; }

        public void Load(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            GamerTag = reader.ReadString();
            LoadData(reader, version);
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(Version);
            writer.Write(GamerTag ?? "");
            SaveData(writer);
        }

        protected abstract void SaveData(BinaryWriter writer);
        protected abstract void LoadData(BinaryReader reader, int version);
    }
}
