/*
 * Base class for this game's achievements: it builds the reward text "Reward: Nxp" from the point
 * value, keeps that value in Points, and leaves the progress message and the unlock test to
 * subclasses.
 */
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public abstract class ALW2Achievement : AchievementManager<ALW2PlayerStats>.Achievement
    {
        public int Points;

        public ALW2Achievement(ALW2AchievementManager manager, string name, string howToUnlock, int points)
            : base(manager, name, howToUnlock, "Reward: " + points + "xp")
        {
            Points = points;
        }

        public abstract override string ProgressTowardsUnlockMessage
        {
            get;
        }

        protected abstract override bool IsSastified
        {
            get;
        }
    }
}
