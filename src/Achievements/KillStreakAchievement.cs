/*
 * Unlocks once the player's HighestKillStreak statistic reaches the streak length given at
 * construction. The length is also built into the description, e.g. "Tag 5 Opponents In A Row".
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class KillStreakAchievement : ALW2Achievement
    {
        int _streak;
        public KillStreakAchievement(ALW2AchievementManager manager, int streak, string name, int points)
            : base(manager, name, "Tag " + streak.ToString() + " Opponents In A Row", points)
        {
            _streak = streak;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.HighestKillStreak >= _streak; }
        }

        public override float ProgressTowardsUnlock
        {
            // A HighestKillStreak of 3 toward a streak of 5 gives 0.6, and any value above 5
            // clamps to 1.
            get { return MathHelper.Clamp((float)PlayerStats.HighestKillStreak / (float)_streak, 0f, 1f); }
        }

        private string lastString;
        /// <summary>
        /// The text is rebuilt only when the statistic differs from the last value seen; the -1
        /// start forces a build on the first read.
        /// </summary>
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = PlayerStats.HighestKillStreak;
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount.ToString() + "/" + _streak.ToString() + ") Tags In A Row";
                }
                return lastString;
            }
        }
    }
}
