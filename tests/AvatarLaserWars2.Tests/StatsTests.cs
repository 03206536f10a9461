/*
 * Checks saving and loading of player stats and high scores through in-memory binary streams, and
 * how the high-score list merges entries, without the running game. Both tests build stats with a
 * small helper that sets only the gamer tag and total points.
 */
using System.Collections.Generic;
using System.IO;
using DRARAVAN.AvatarLaserWars2;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    public class StatsTests
    {
        static ALW2PlayerStats Stats(string tag, int points)
        {
            ALW2PlayerStats stats = new ALW2PlayerStats();
            stats.GamerTag = tag;
            stats.TotalGamePoints = points;
            return stats;
        }

        [Fact]
        public void PlayerStatsAndHighScoresSurviveSaveAndLoad()
        {
            ALW2PlayerStats stats = Stats("Me", 4321);
            stats.Headshots = 7;
            stats.musicVolume = 0.25f;
            stats.InvertYAxis = true;
            ALW2HighScoresManager scores = new ALW2HighScoresManager();
            scores.UpdateScores(new List<ALW2PlayerStats> { Stats("Other", 9000) }, stats);

            // Both objects are written to one stream in turn and read back in the same order, so
            // each Load must consume exactly what its Save wrote.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            stats.Save(writer);
            scores.Save(writer);
            stream.Position = 0;
            BinaryReader reader = new BinaryReader(stream);
            ALW2PlayerStats loaded = new ALW2PlayerStats();
            ALW2HighScoresManager loadedScores = new ALW2HighScoresManager();
            loaded.Load(reader);
            loadedScores.Load(reader);

            Assert.Equal("Me", loaded.GamerTag);
            Assert.Equal(4321, loaded.TotalGamePoints);
            Assert.Equal(7, loaded.Headshots);
            Assert.Equal(0.25f, loaded.musicVolume);
            Assert.True(loaded.InvertYAxis);
            // The loaded list puts the 9000-point entry ahead of the local 4321.
            Assert.Equal(new[] { "Other", "Me" }, loadedScores.Scores.ConvertAll(s => s.GamerTag));
        }

        [Fact]
        public void HighScoresKeepOneEntryPerGamerWithTheLocalStatsCurrent()
        {
            ALW2HighScoresManager scores = new ALW2HighScoresManager();
            ALW2PlayerStats me = Stats("Me", 100);
            scores.UpdateScores(new List<ALW2PlayerStats> { Stats("A", 50), Stats("Me", 5000) }, me);
            // Two updates must leave one entry per tag, highest first. B comes first at 300. The
            // local Me object follows at 100, in place of the 5000 entry from the list. A is last,
            // keeping its earlier 50 rather than the later 20.
            scores.UpdateScores(new List<ALW2PlayerStats> { Stats("A", 20), Stats("B", 300) }, me);

            Assert.Equal(new[] { "B", "Me", "A" }, scores.Scores.ConvertAll(s => s.GamerTag));
            Assert.Same(me, scores.Scores[1]);
            Assert.Equal(50, scores.Scores[2].TotalGamePoints);
        }
    }
}
