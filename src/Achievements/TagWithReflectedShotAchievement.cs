/*
 * Unlocks once the player's count of tags made with reflected shots reaches the threshold given at
 * construction. Progress is reported both as a clamped fraction and as a cached "(count/threshold)
 * Tags" string. A threshold of 0 is met from the start.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    /// <summary>
    /// Reflect a shot with a body shield and tag
    /// </summary>
    public class TagWithReflectedShotAchievement : ALW2Achievement
    {
        int _tags;
        string lastString;
        /// <summary>
        /// Starting at -1 makes the first message read build the string; a count of 0 would
        /// otherwise match a 0 default and return a null string.
        /// </summary>
        int _lastAmount = -1;

        public TagWithReflectedShotAchievement(ALW2AchievementManager manager, int tags, string name, int points)
            : base(manager, name, "Tag Opponent With Reflected Shot", points)
        {
            _tags = tags;
        }

        #region Overrides

        protected override bool IsSastified
        {
            get { return PlayerStats.TagsWithReflectedShot >= _tags; }
        }

        public override float ProgressTowardsUnlock
        {
            get
            {
                // With a threshold of 4 and 3 tags, 3/4 gives 0.75; 6 tags gives 1.5, which clamps
                // to 1.
                return MathHelper.Clamp((float)PlayerStats.TagsWithReflectedShot / (float)_tags, 0f, 1f);
            }
        }

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amt = PlayerStats.TagsWithReflectedShot;

                // The string is rebuilt only when the count changes, so repeated per-frame reads
                // reuse one string.
                if (_lastAmount != amt)
                {
                    _lastAmount = amt;
                    lastString = "(" + amt.ToString() + "/" + _tags.ToString() + ") Tags";
                }

                return lastString;
            }
        }
        #endregion
    }
}
