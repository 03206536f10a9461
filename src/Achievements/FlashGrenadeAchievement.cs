/*
 * Defines an achievement that unlocks once the player's stat for opponents flashed at once reaches
 * a set count. The title is built in the constructor: "Flash An Opponent" for a count of 1,
 * otherwise "Flash N Opponents At Once". Progress is the stat divided by the target and clamped to
 * 0..1. The progress text is rebuilt only when the stat changes.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class FlashGrenadeAchievement : ALW2Achievement
    {
        int _playersToFlash;

        public FlashGrenadeAchievement(ALW2AchievementManager manager, int playersToFlash, string name, int points)
            : base(manager, name,
                playersToFlash == 1 ? "Flash An Opponent" : 
                ("Flash " + playersToFlash.ToString() + " Opponents At Once"),
            points)
        {
            _playersToFlash = playersToFlash;
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.OpponentsFlashedAtOnce >= _playersToFlash; }
        }

        public override float ProgressTowardsUnlock
        {
            get
            {
                // For example, 2 flashed against a target of 3 gives 0.667, and 5 against 3 clamps
                // to 1.
                return MathHelper.Clamp((float)PlayerStats.OpponentsFlashedAtOnce / (float)_playersToFlash, 0f, 1f);
            }
        }

        private string lastString;
        private int _lastAmount = -1;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int count = PlayerStats.OpponentsFlashedAtOnce;
                // Caching on the last count seen avoids building a new string on every read while
                // the count is unchanged; _lastAmount starts at -1 so the first read builds it.
                if (_lastAmount != count)
                {
                    _lastAmount = count;
                    lastString =
                    "(" + count.ToString() + "/" + _playersToFlash.ToString() + ") Opponents";
                }

                return lastString; 
            }
        }
    }
}
