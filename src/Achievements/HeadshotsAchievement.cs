/*
 * Defines an achievement that unlocks once the player's Headshots stat reaches a set count. Its
 * title is just the count, as in "1 Headshot" or "10 Headshots". Progress is the stat over the
 * target, clamped to 0..1.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    class HeadshotsAchievement : ALW2Achievement
    {
        int _headshots;
        public HeadshotsAchievement(ALW2AchievementManager manager, int headshots, string name, int points)
            : base(manager, name,
                (headshots.ToString() + ((headshots == 1) ? " Headshot" : " Headshots")),
                points)
        {
            _headshots = headshots;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.Headshots >= _headshots; }
        }

        public override float ProgressTowardsUnlock
        {
            // For example, 4 headshots against a target of 10 gives 0.4; anything at or past the
            // target reads as 1.
            get { return MathHelper.Clamp((float)PlayerStats.Headshots / (float)_headshots, 0f, 1f); }
        }

        private string lastString;
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int headshot = PlayerStats.Headshots;
                // The "(n/target) Headshots" string is rebuilt only when the count differs from
                // the last one seen, so repeated reads don't allocate.
                if (_lastAmount != headshot)
                {
                    _lastAmount = headshot;
                    lastString =
                        "(" + headshot.ToString() + "/" + _headshots.ToString() + ") Headshots";
                }

                return lastString; }
        }
    }
}
