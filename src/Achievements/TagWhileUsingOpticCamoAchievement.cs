/*
 * Unlocks once the TagsWhileUsingOpticCamo statistic reaches the tag count given at construction.
 * It exposes the ratio as clamped progress and as cached text like "(7/10) Tags".
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class TagWhileUsingOpticCamoAchievement : ALW2Achievement
    {
        int _tags;
        public TagWhileUsingOpticCamoAchievement(ALW2AchievementManager manager, int tags, string name, int points)
            : base(manager, name, "Tag Opponent While Using Optic Camo", points)
        {
            _tags = tags;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.TagsWhileUsingOpticCamo >= _tags; }
        }

        public override float ProgressTowardsUnlock
        {
            // With tags 10 and a count of 7, progress is 0.7; counts above 10 clamp to 1.
            get { return MathHelper.Clamp((float)PlayerStats.TagsWhileUsingOpticCamo / (float)_tags, 0f, 1f); }
        }

        private string lastString;
        /// <summary>
        /// Holds the last count used to build lastString. Starting at -1 forces a build on the
        /// first read, and the string is rebuilt only when the statistic changes.
        /// </summary>
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = PlayerStats.TagsWhileUsingOpticCamo;
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount.ToString() + "/" + _tags.ToString() + ") Tags";
                }
                return lastString;
            }
        }
    }
}
