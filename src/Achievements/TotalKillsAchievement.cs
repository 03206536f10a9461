/*
 * Unlocks once the TotalKills statistic reaches the kill count given at construction. It exposes
 * progress as a clamped fraction and as cached "(n/m) Tags" text.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class TotalKillsAchievement : ALW2Achievement
    {
        int _kills;
        /// <summary>
        /// The description picks the singular for exactly one: kills 1 gives "1 Tag", kills 100
        /// gives "100 Tags".
        /// </summary>
        public TotalKillsAchievement(ALW2AchievementManager manager, int kills, string name, int points)
            : base(manager, name, (kills.ToString() + ((kills == 1) ? " Tag" : " Tags")), points)
        {
            _kills = kills;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.TotalKills >= _kills; }
        }

        public override float ProgressTowardsUnlock
        {
            // With kills 100 and 25 total kills, progress is 0.25; past 100 it clamps to 1.
            get { return MathHelper.Clamp((float)PlayerStats.TotalKills / (float)_kills, 0f, 1f); }
        }

        private string lastString;
        /// <summary>
        /// The -1 start forces a build on the first read; later reads reuse the string until the
        /// count changes.
        /// </summary>
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = PlayerStats.TotalKills;
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount.ToString() + "/" + _kills.ToString() + ") Tags";
                }
                return lastString;
            }
        }
    }
}
