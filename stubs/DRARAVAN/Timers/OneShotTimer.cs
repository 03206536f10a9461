// Replacement for the DRARAVAN engine's DRARAVAN.Timers.OneShotTimer: only what the game calls.
using System;

namespace DRARAVAN.Timers
{
    public class OneShotTimer
    {
        public OneShotTimer(TimeSpan maxTime) { throw new NotImplementedException(); }
        public OneShotTimer(TimeSpan maxTime, bool autoReset) { throw new NotImplementedException(); }
        public TimeSpan MaxTime { get; set; }
        public TimeSpan ElaspedTime { get; }
        public float PercentComplete { get; }
        public bool Expired { get; }
        public bool AutoReset { get; set; }
        public void Update(TimeSpan elapsed) { throw new NotImplementedException(); }
        public void Reset() { throw new NotImplementedException(); }
    }
}
