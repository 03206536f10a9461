/*
 * Unlocks once the StunnedOpponentTags statistic reaches the tag count given at construction. It
 * reports clamped fractional progress and cached "(n/m) Tags" text.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class TagStunnedOpponentAchievement : ALW2Achievement
    {
        int _tags;
        /// <summary>
        /// The description is fixed text and does not include the tags count, unlike the progress
        /// text.
        /// </summary>
        public TagStunnedOpponentAchievement(ALW2AchievementManager manager, int tags, string name, int points)
            : base(manager, name, "Tag A Stunned Opponent", points)
        {
            _tags = tags;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.StunnedOpponentTags >= _tags; }
        }

        public override float ProgressTowardsUnlock
        {
            // With tags 1, a count of 0 gives 0, and any count of 1 or more clamps to 1.
            get { return MathHelper.Clamp((float)PlayerStats.StunnedOpponentTags / (float)_tags, 0f, 1f); }
        }

        private string lastString;
        /// <summary>
        /// The -1 start forces the first read to build the text; later reads rebuild only when the
        /// count changes.
        /// </summary>
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = PlayerStats.StunnedOpponentTags;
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
