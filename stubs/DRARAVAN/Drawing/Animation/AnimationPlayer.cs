// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Animation.AnimationPlayer: only what the game calls.
using System;

namespace DRARAVAN.Drawing.Animation
{
    public class AnimationPlayer
    {
        public string Name { get; }
        public float Speed { get; set; }
        public TimeSpan Duration { get; }
        public bool Reversed { get; set; }
        public bool Looping { get; set; }
        public bool PingPong { get; set; }
        public bool Finished { get; }
        public float Progress { get; set; }
        public void Pause() { throw new NotImplementedException(); }
    }
}
