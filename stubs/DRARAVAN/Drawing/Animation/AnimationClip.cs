// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Animation.AnimationClip: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Animation
{
    public class AnimationClip
    {
        public AnimationClip(string name, TimeSpan duration, List<Keyframe> keyframes)
        {
            Name = name;
            Duration = duration;
            Keyframes = keyframes;
        }

        public string Name { get; }
        public TimeSpan Duration { get; }

        // Sorted by time; Transform is the bone's parent-relative transform at Time.
        public List<Keyframe> Keyframes { get; }

        public struct Keyframe
        {
            public int Bone;
            public TimeSpan Time;
            public Matrix Transform;
        }
    }
}
