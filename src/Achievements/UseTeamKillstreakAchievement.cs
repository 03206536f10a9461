/*
 * Defines an achievement that unlocks once the number of team killstreaks deployed reaches a
 * target given to the constructor. It reports fractional progress and a counter message, and
 * rebuilds that message only when the count changes.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class UseTeamKillstreakAchievement : ALW2Achievement
    {
        int _teamKillstreaks;
        string lastString;
        /// <summary>
        /// Starting at -1 makes the first message request build the string for any non-negative
        /// count.
        /// </summary>
        int _lastAmount = -1;

        public UseTeamKillstreakAchievement(ALW2AchievementManager manager, int teamKillstreaks, string name, int points)
            : base(manager,name,"Deploy A Team Killstreak", points)
        {
            this._teamKillstreaks = teamKillstreaks;
        }

        protected override bool IsSastified
        {
            get { return this.PlayerStats.TeamKillstreaksDeployed >= this._teamKillstreaks; }
        }

        public override float ProgressTowardsUnlock
        {
            // For example, 2 deployed of a target of 3 gives about 0.67, and 5 of 3 is clamped to
            // 1.
            get { return MathHelper.Clamp((float)this.PlayerStats.TeamKillstreaksDeployed / (float)this._teamKillstreaks, 0, 1); }
        }

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int c = this.PlayerStats.TeamKillstreaksDeployed;
                // Repeated reads with an unchanged count reuse the last string. A count of 2 with
                // a target of 3 builds "(2/3) Team Killstreaks".
                if (this._lastAmount != c)
                {
                    this._lastAmount = c;
                    this.lastString = "(" + c.ToString() + "/" + this._teamKillstreaks.ToString() + ") Team Killstreaks";

                }

                return this.lastString;
            }
        }
    }
}
