/*
 * Achievement unlocked when the player's first-place count reaches a target, with a progress
 * fraction clamped to 0..1 and a progress message cached until the count changes.
 */
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class PlaceFirstAcheivement : ALW2Achievement
    {
        private int _timesInFirst;

        /// <summary>
        /// The unlock text uses "Time" only for a target of 1, e.g. "Place First 3 Times" for a
        /// target of 3.
        /// </summary>
        public PlaceFirstAcheivement(ALW2AchievementManager manager, int timesInFirst, String name, int points)
            : base(manager, name, "Place First " + timesInFirst + (timesInFirst == 1 ? " Time" : " Times"), points)
        {
            _timesInFirst = timesInFirst;
        }

        protected override bool IsSastified
        {
            get { return base.PlayerStats.PlacedFirst >= _timesInFirst; }
        }

        public override float ProgressTowardsUnlock
        {
            // Five first places against a target of 3 yield 1, not 1.67.
            get { return MathHelper.Clamp((float)base.PlayerStats.PlacedFirst / (float)_timesInFirst, 0, 1); }
        }


        /// <summary>
        /// Starting at -1 forces the first read to build lastString for any count of 0 or more;
        /// later reads rebuild it only when the count differs.
        /// </summary>
        private int _lastAmount = -1;
        private string lastString;
        public override string ProgressTowardsUnlockMessage
        {
            get 
            {
                int amount = base.PlayerStats.PlacedFirst;
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount + "/" + _timesInFirst + ") First Places";
                }
                return lastString;
            }
        }
    }
}
