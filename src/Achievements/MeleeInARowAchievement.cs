/*
 * Unlocks once the player's current streak of consecutive melee kills reaches a target. It reports
 * clamped fractional progress and keeps a progress label that is rebuilt only when the streak
 * value changes.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class MeleeInARowAchievement:ALW2Achievement
    {
        int _meleeInARow;


        public MeleeInARowAchievement(ALW2AchievementManager manager, int meleeInARow, string name, int points)
            : base(manager, name, "Melee " + meleeInARow.ToString() + " Enemies In A Row", points)
        {
            _meleeInARow = meleeInARow;
        }

        protected override bool IsSastified
        {
            // The streak is compared at the moment of the check, so a long streak that was later
            // broken does not satisfy this.
            get { return this.PlayerStats.MeleeKillsInARow >= _meleeInARow; }
        }

        public override float ProgressTowardsUnlock
        {
            get
            {
                // For a target of 4 and a current streak of 3, progress is 0.75. When the streak
                // resets, progress drops back toward 0.
                return MathHelper.Clamp(((float)this.PlayerStats.MeleeKillsInARow) / (float)(_meleeInARow), 0, 1);

            }
        }

        string lastString = null;
        int _lastAmount = -1;

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = PlayerStats.MeleeKillsInARow;

                // Caching the string avoids building a new label on every read. The -1 start value
                // forces a build on the first read, even when the streak is 0.
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount.ToString() + "/" + _meleeInARow.ToString() + ") Consecutive Melees";
                }
                return lastString;
            }
        }

      
    }
}
