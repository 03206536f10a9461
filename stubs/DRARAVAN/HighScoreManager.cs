// Replacement for the DRARAVAN engine's DRARAVAN.HighScoreManager<T>: only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace DRARAVAN
{
    public class HighScoreManager<T> where T : PlayerStats, new()
    {
        public HighScoreManager(int maxScores, Comparison<T> comparer) { throw new NotImplementedException(); }
        public List<T> Scores { get; }
        public void UpdateScores(List<T> scores, T localStats) { throw new NotImplementedException(); }
        public void Load(BinaryReader reader) { throw new NotImplementedException(); }
        public void Save(BinaryWriter writer) { throw new NotImplementedException(); }
    }
}
