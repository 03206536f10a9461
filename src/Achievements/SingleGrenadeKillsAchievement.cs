/*
 * Unlocks once the SingleGrenadeKills statistic reaches the kill count given at construction.
 * Progress is that statistic over the count, clamped to 0–1, and the text reads like "(2/4) Tags".
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class SingleGrenadeKillsAchievement : ALW2Achievement
    {
        int _kills;
        public SingleGrenadeKillsAchievement(ALW2AchievementManager manager, int kills, string name, int points)
            : base(manager, name, "Tag " + kills.ToString() + " Opponents With One Grenade", points)
        {
            _kills = kills;
        }

        protected override bool IsSastified
        {
            // Meeting the count exactly is enough, because the comparison is >=.
            get { return PlayerStats.SingleGrenadeKills >= _kills; }
        }

        public override float ProgressTowardsUnlock
        {
            get { return MathHelper.Clamp((float)PlayerStats.SingleGrenadeKills / (float)_kills, 0f, 1f); }
        }

        private string lastString;
        /// <summary>
        /// Caches the text against the last count seen; -1 forces a build on the first read, and
        /// later reads rebuild only after the statistic changes.
        /// </summary>
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = PlayerStats.SingleGrenadeKills;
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
