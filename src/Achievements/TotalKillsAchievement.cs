using System;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class TotalKillsAchievement : DRARAVAN.AvatarLaserWars2.Achievements.ALW2Achievement
    {
        public TotalKillsAchievement(ALW2AchievementManager manager, int kills, string name, int points) : base(manager, name, "", points) { throw new NotImplementedException(); }
        protected override bool IsSastified { get; }
        public override float ProgressTowardsUnlock { get; }
        public override string ProgressTowardsUnlockMessage { get; }
    }
}
