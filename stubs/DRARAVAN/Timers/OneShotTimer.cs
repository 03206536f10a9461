// Replacement for the DRARAVAN engine's DRARAVAN.Timers.OneShotTimer: only what the game calls.
using System;

namespace DRARAVAN.Timers
{
    public class OneShotTimer
    {
        private TimeSpan _elapsed;

        public OneShotTimer(TimeSpan maxTime) : this(maxTime, false) { }

        public OneShotTimer(TimeSpan maxTime, bool autoReset)
        {
            MaxTime = maxTime;
            AutoReset = autoReset;
        }

        public TimeSpan MaxTime { get; set; }
        public bool AutoReset { get; set; }
        public TimeSpan ElaspedTime { get { return _elapsed; } }
        public bool Expired { get { return _elapsed >= MaxTime; } }

        public float PercentComplete
        {
            get { return MaxTime.Ticks <= 0 ? 1f : Math.Min(1f, (float)((double)_elapsed.Ticks / MaxTime.Ticks)); }
        }

        public void Update(TimeSpan elapsed)
        {
            if (AutoReset && Expired)
                _elapsed = TimeSpan.Zero;
            _elapsed += elapsed;
            if (_elapsed > MaxTime)
                _elapsed = MaxTime;
        }

        public void Reset()
        {
            _elapsed = TimeSpan.Zero;
        }
    }
}
