// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.AvatarAnimationManager: only what the game calls.
using System;
using System.Collections.Generic;
using DRARAVAN.Drawing.Animation;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.Avatars
{
    public class AvatarAnimationManager
    {
        public static AvatarAnimationManager Instance { get; }
        public void RegisterAnimation(string name, AnimationClip clip, bool looping) { throw new NotImplementedException(); }
        public void RegisterAnimation(string name, AnimationClip clip, bool looping, IList<AvatarBone> bones) { throw new NotImplementedException(); }
        public void RegisterAnimation(string name, AnimationClip clip, bool looping, IList<AvatarBone> bones, IList<AvatarBone> maskedBones) { throw new NotImplementedException(); }
    }
}
