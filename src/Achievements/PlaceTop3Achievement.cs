/*
 * Defines an achievement that is satisfied once the player statistics report a top-three
 * placement. Its progress is all or nothing, so the value reads 0 or 1 and the message switches
 * between two fixed strings.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class PlaceTop3Achievement : ALW2Achievement
    {
        public PlaceTop3Achievement(ALW2AchievementManager manager, string name, int points)
            : base(manager, name, "Place In Top 3", points)
        {
        }

        protected override bool IsSastified
        {
            get { return PlayerStats.PlaceTop3; }
        }
        public override float ProgressTowardsUnlock
        {
            get { return PlayerStats.PlaceTop3 ? 1 : 0; }
        }

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                return PlayerStats.PlaceTop3 ? "Placed In Top 3" : "Have Not Placed In Top 3";
            }
        }
    }
}
