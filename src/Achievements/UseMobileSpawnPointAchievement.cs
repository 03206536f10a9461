/*
 * Unlocks once the player has used at least the given number of mobile spawn points. Progress is
 * reported as a fraction clamped to 0..1 and as a "(used/needed) Spawn Points" string that is
 * rebuilt only when the count changes.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    /// <summary>
    /// Use a mobile spawn point
    /// </summary>
    public class UseMobileSpawnPointAchievement : ALW2Achievement
    {
        int _spawnPointsUsed;
        string lastString;
        /// <summary>
        /// -1 forces the string to be built on the first read, even when the count is still 0.
        /// </summary>
        int _lastAmount = -1;

        public UseMobileSpawnPointAchievement(ALW2AchievementManager manager, int spawnPointsUsed, string name, int points)
            : base(manager, name,
            "Use A Mobile Spawn Point",
            points)
        {
            _spawnPointsUsed = spawnPointsUsed;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.SpawnPointsUsed >= _spawnPointsUsed; }
        }

        public override float ProgressTowardsUnlock
        {
            get
            {
                // With a threshold of 3 and 2 spawn points used, 2/3 gives about 0.67; 5 used
                // clamps to 1.
                return MathHelper.Clamp((float)PlayerStats.SpawnPointsUsed / (float)_spawnPointsUsed, 0f, 1f);
            }
        }

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amt = PlayerStats.SpawnPointsUsed;

                // Unchanged counts return the cached string, so the message can be read every
                // frame without new allocations.
                if (_lastAmount != amt)
                {
                    _lastAmount = amt;
                    lastString = "(" + amt.ToString() + "/" + _spawnPointsUsed.ToString() +  ") Spawn Points";
                }

                return lastString;
            }
        }
    }
}
