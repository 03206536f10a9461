/*
 * Defines an achievement that unlocks once the player's GrenadeKills stat reaches a set count.
 * Progress is the stat divided by the target, clamped to 0..1. The "(count/target) Tags" text is
 * rebuilt only when the stat changes.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class GrenadeKillsAchievement : ALW2Achievement
    {
        int _grenadeKills;

        /// <summary>
        /// The title picks singular or plural: 1 gives "Tag 1 Enemy With A Grenade" and 5 gives
        /// "Tag 5 Enemies With A Grenade".
        /// </summary>
        public GrenadeKillsAchievement(ALW2AchievementManager manager, int grenadeKills, string name, int points)
            : base(manager, name,
            ("Tag " + grenadeKills.ToString() + ((grenadeKills == 1) ? " Enemy " : " Enemies ") + "With A Grenade"),
        points)
        {
            _grenadeKills = grenadeKills;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.GrenadeKills >= _grenadeKills; }
        }

        public override float ProgressTowardsUnlock
        {
            // For example, 3 kills against a target of 10 gives 0.3, and 12 against 10 clamps to
            // 1.
            get { return MathHelper.Clamp((float)PlayerStats.GrenadeKills / (float)_grenadeKills, 0f, 1f); }
        }

        private string lastString;
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int count = PlayerStats.GrenadeKills;
                // Starting _lastAmount at -1 makes the first read build the string; after that,
                // the cached string is reused until the count moves.
                if (_lastAmount != count)
                {
                    _lastAmount = count;
                    lastString =
                    "(" + count.ToString() + "/" + _grenadeKills.ToString() + ") Tags";
                }

                return lastString;
            }
        }
    }
}
