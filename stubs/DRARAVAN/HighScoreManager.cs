// Replacement for the DRARAVAN engine's DRARAVAN.HighScoreManager<T>: only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace DRARAVAN
{
    public class HighScoreManager<T> where T : PlayerStats, new()
    {
        private int _maxScores;
        private Comparison<T> _comparer;

        public HighScoreManager(int maxScores, Comparison<T> comparer)
        {
            _maxScores = maxScores;
            _comparer = comparer;
            Scores = new List<T>();
        }

        public List<T> Scores { get; private set; }

        public void UpdateScores(List<T> scores, T localStats)
        {
            Dictionary<string, T> best = new Dictionary<string, T>();
            foreach (T score in Scores)
                Keep(best, score);
            foreach (T score in scores)
                Keep(best, score);
            best[localStats.GamerTag ?? ""] = localStats;
            Scores = new List<T>(best.Values);
            Scores.Sort(_comparer);
            if (Scores.Count > _maxScores)
                Scores.RemoveRange(_maxScores, Scores.Count - _maxScores);
        }

        private void Keep(Dictionary<string, T> best, T score)
        {
            T old;
            if (!best.TryGetValue(score.GamerTag ?? "", out old) || _comparer(score, old) < 0)
                best[score.GamerTag ?? ""] = score;
        }

        public void Load(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            Scores = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                T stats = new T();
                stats.Load(reader);
                Scores.Add(stats);
            }
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(Scores.Count);
            foreach (T stats in Scores)
                stats.Save(writer);
        }
    }
}
