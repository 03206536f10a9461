using System;
using DRARAVAN.Timers;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class SummaryScreen : DRARAVAN.Drawing.UI.Screen
    {
        public static TimeSpan SummaryTime { get; }
        public SummaryScreen() : base(true, false) { throw new NotImplementedException(); }
        public OneShotTimer Timer { get; set; }
        public TimeSpan TimeLeft { get; }
        public bool SendEquipGunMessage { get; }
        public bool SendPerkMessage { get; }
        public bool SendColorMessage { get; }
        public int[] HighScores { get; }
        public int Team1Points { get; }
        public int Team2Points { get; }
        public void PopulatePlayerScores() { throw new NotImplementedException(); }
    }
}
