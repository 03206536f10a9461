/*
 * Two achievements unlock once a running count in PlayerStats reaches a threshold set at
 * construction: one counts melee kills, the other tags made while a shield is up. Each compares
 * its count to the threshold for IsSastified and reports the count over the threshold, clamped to
 * 0..1, as progress. Each also caches a "(count/threshold)" label that is rebuilt only when the
 * count changes. The name and points pass straight to the ALW2Achievement base, along with a
 * description built here.
 */
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.AvatarLaserWars2;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class MeleeKillsAchievement : ALW2Achievement
    {
        int _meleeKills;

        private string lastString;
        /// <summary>
        /// Starts at -1 so the first read of the message always builds the string, since -1 differs
        /// from any count of zero or more.
        /// </summary>
        private int _lastAmount = -1;
        /// <summary>
        /// The description changes with the threshold: 1 gives "Melee 1 Enemy" and 5 gives "Melee 5
        /// Enemies".
        /// </summary>
        public MeleeKillsAchievement(ALW2AchievementManager manager, int meleeKills, string name, int points)
            : base(manager, name, "Melee " + meleeKills + (meleeKills == 1 ? " Enemy" : " Enemies"), points)
        {
            _meleeKills = meleeKills;
        }

        protected override bool IsSastified { get { return PlayerStats.MeleeKills >= _meleeKills; } }

        /// <summary>
        /// The cast to float keeps the fraction: with a threshold of 10, 4 kills give 0.4, and 15
        /// kills give 1.5, which the clamp caps at 1.
        /// </summary>
        public override float ProgressTowardsUnlock { get { return MathHelper.Clamp((float)PlayerStats.MeleeKills / _meleeKills, 0f, 1f); } }

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int iamount = PlayerStats.MeleeKills;
                if (_lastAmount != iamount)
                {
                    _lastAmount = iamount;
                    lastString = "(" + iamount + "/" + _meleeKills + ") Tags";
                }
                return lastString;
            }
        }
    }
    public class TagWhileUsingShieldAchievement : ALW2Achievement
    {
        int _tags;
        private string lastString;
        private int _lastAmount = -1;
        public TagWhileUsingShieldAchievement(ALW2AchievementManager manager, int tags, string name, int points)
            : base(manager, name, "Tag Opponent While Using Shield", points)
        {
            _tags = tags;
        }

        protected override bool IsSastified { get { return PlayerStats.TagsWhileUsingShield >= _tags; } }

        /// <summary>
        /// Same ratio as the melee case: 1 tag against a threshold of 3 gives about 0.33.
        /// </summary>
        public override float ProgressTowardsUnlock { get { return MathHelper.Clamp((float)PlayerStats.TagsWhileUsingShield / _tags, 0f, 1f); } }

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int iamount = PlayerStats.TagsWhileUsingShield;
                if (_lastAmount != iamount)
                {
                    _lastAmount = iamount;
                    lastString = "(" + iamount + "/" + _tags + ") Tags";
                }
                return lastString;
            }
        }
    }
}
