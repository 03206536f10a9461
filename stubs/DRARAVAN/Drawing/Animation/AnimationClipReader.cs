// Content reader for the engine's AnimationClip (.xnb: name, duration ticks, int count, then bone, time ticks and Matrix per keyframe).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace DRARAVAN.Drawing.Animation
{
    internal class AnimationClipReader : ContentTypeReader<AnimationClip>
    {
        protected override AnimationClip Read(ContentReader input, AnimationClip existingInstance)
        {
            string name = input.ReadString();
            TimeSpan duration = new TimeSpan(input.ReadInt64());
            List<AnimationClip.Keyframe> keys = new List<AnimationClip.Keyframe>();
            for (int i = input.ReadInt32(); i > 0; i--)
                keys.Add(new AnimationClip.Keyframe { Bone = input.ReadInt32(), Time = new TimeSpan(input.ReadInt64()), Transform = input.ReadMatrix() });
            return new AnimationClip(name, duration, keys);
        }
    }
}
