/*
 * Unlocks once the player statistic ShieldsTakenDownWithECMGrenade reaches the threshold passed in
 * as shields. It reports progress both as a 0–1 fraction and as cached text such as "(1/3)
 * Shields".
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class ECMTakeDownShieldAchievement : ALW2Achievement
    {
        int _shields;
        public ECMTakeDownShieldAchievement(ALW2AchievementManager manager, int shields, string name, int points)
            : base(manager, name, "Take Down A Shield With An ECM Grenade", points)
        {
            _shields = shields;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.ShieldsTakenDownWithECMGrenade >= _shields; }
        }

        public override float ProgressTowardsUnlock
        {
            // With shields 4 and a count of 1, progress is 0.25; any count past the threshold
            // clamps to 1.
            get { return MathHelper.Clamp((float)PlayerStats.ShieldsTakenDownWithECMGrenade / (float)_shields, 0f, 1f); }
        }

        private string lastString;
        /// <summary>
        /// Starting at -1 makes the first read build the text. After that the text is rebuilt only
        /// when the count changes, so repeated reads return the same string without concatenating
        /// again.
        /// </summary>
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = PlayerStats.ShieldsTakenDownWithECMGrenade;
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount.ToString() + "/" + _shields.ToString() + ") Shields";
                }
                return lastString;
            }
        }
    }
}
