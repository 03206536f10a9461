// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Animation.AnimationPlayer: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Animation
{
    public class AnimationPlayer
    {
        public AnimationPlayer(string name, AnimationClip clip) { throw new NotImplementedException(); }
        public string Name { get; }
        public float Speed { get; set; }
        public TimeSpan Duration { get; }
        public bool Reversed { get; set; }
        public bool Looping { get; set; }
        public bool PingPong { get; set; }
        public bool Finished { get; }
        public float Progress { get; set; }
        public void Pause() { throw new NotImplementedException(); }
        public void Update(TimeSpan elapsed) { throw new NotImplementedException(); }
        public bool TryGetBoneTransform(string boneName, out Matrix transform) { throw new NotImplementedException(); }
    }
}
