/*
 * Unlocks once the player's total games won reaches a fixed target. It reports fractional progress
 * toward that target and a "(current/target) Games Won" message, which is cached and rebuilt only
 * when the win count changes.
 */
using Microsoft.Xna.Framework;
using DRARAVAN.Audio;
using DRARAVAN.Drawing.Particles;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class GamesWonAchievement : ALW2Achievement
    {
        private int _gamesWon = 0;
        public GamesWonAchievement(ALW2AchievementManager manager, int gamesWon, string name, int points)
            : base(manager, name, "Win " + gamesWon + (gamesWon == 1 ? " Game" : " Games"), points)
        {
            _gamesWon = gamesWon;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.GamesWon >=_gamesWon; }
        }

        public override float ProgressTowardsUnlock
        {
            // With a target of 5 and 2 wins this gives 0.4, and 7 wins clamps to 1.
            get { return MathHelper.Clamp((float)PlayerStats.GamesWon / (float) _gamesWon, 0, 1); }
        }

        /// <summary>
        /// Cache key for lastString; starting at -1 makes the first read build the message for any
        /// non-negative win count.
        /// </summary>
        int _lastAmount = -1;
        string lastString;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int currentAmount = PlayerStats.GamesWon;
                if (_lastAmount != currentAmount)
                {
                    _lastAmount = currentAmount;
                    lastString = "(" + currentAmount + "/" + _gamesWon + ") Games Won";
                }
                return lastString;
            }
        }
    }
}
