/*
 * Achievement unlocked when the player's optic camo use count reaches a target; progress is a
 * clamped fraction and the message is rebuilt only when the count changes.
 */
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class UseOpticCamoAchievement : ALW2Achievement
    {
        private int _opticCamosUsed;

        public UseOpticCamoAchievement(ALW2AchievementManager manager, int opticCamosUsed, String name, int points)
            : base(manager, name, "Use Optic Camo", points)
        {
            _opticCamosUsed = opticCamosUsed;
        }

        protected override bool IsSastified
        {
            get { return base.PlayerStats.OpticCamosUsed >= _opticCamosUsed; }
        }

        public override float ProgressTowardsUnlock
        {
            // Two uses against a target of 5 give 0.4; extra uses past the target stay at 1.
            get { return MathHelper.Clamp((float)base.PlayerStats.OpticCamosUsed / (float)_opticCamosUsed, 0, 1); }
        }

        /// <summary>
        /// Starting at -1 makes the first read build lastString whenever the count is 0 or more.
        /// </summary>
        private int _lastAmount = -1;
        private string lastString;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int amount = base.PlayerStats.OpticCamosUsed;
                if (_lastAmount != amount)
                {
                    _lastAmount = amount;
                    lastString = "(" + amount + "/" + _opticCamosUsed + ") Optic Camos Used";
                }
                return lastString;
            }
        }
    }
}
