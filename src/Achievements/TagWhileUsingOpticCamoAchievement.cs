using System;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class TagWhileUsingOpticCamoAchievement : DRARAVAN.AvatarLaserWars2.Achievements.ALW2Achievement
    {
        public TagWhileUsingOpticCamoAchievement(ALW2AchievementManager manager, int tags, string name, int points) : base(manager, name, "", points) { throw new NotImplementedException(); }
        protected override bool IsSastified { get; }
        public override float ProgressTowardsUnlock { get; }
        public override string ProgressTowardsUnlockMessage { get; }
    }
}
