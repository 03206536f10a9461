/*
 * Unlocks once the player's total play time reaches a set number of hours, reports progress as a
 * fraction from 0 to 1, and builds a progress label that is rebuilt only when the whole-hour count
 * changes.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class HoursPlayedAchievement:ALW2Achievement
    {
        int _hours;


        public HoursPlayedAchievement(ALW2AchievementManager manager, int hours, string name, int points)
            : base(manager, name, "Play For " + hours.ToString() + (hours == 1 ? " Hour": " Hours"), points)
        {
            _hours = hours;
        }

        protected override bool IsSastified
        {
            get { return this.PlayerStats.PlayTime.TotalHours >= _hours; }
        }

        public override float ProgressTowardsUnlock
        {
            get
            {
                // Fractional hours count here, so 1.5 hours played toward 3 gives 0.5. The clamp
                // holds the result at 1 once the target is passed.
                return MathHelper.Clamp(((float)this.PlayerStats.PlayTime.TotalHours) / (float)(_hours), 0, 1);

            }
        }

        string lastString = null;
        int _lastAmount = -1;

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = (int)PlayerStats.PlayTime.TotalHours;

                // The label is rebuilt only when the truncated hour count changes. Because
                // _lastAmount starts at -1, the first read always builds it.
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount.ToString() + "/" + _hours.ToString() + ") Hours";
                }
                return lastString;
            }
        }
    }
}
