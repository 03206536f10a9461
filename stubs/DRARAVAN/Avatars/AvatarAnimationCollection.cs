// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.AvatarAnimationCollection: only what the game calls.
using System;
using DRARAVAN.Drawing.Animation;

namespace DRARAVAN.Avatars
{
    public class AvatarAnimationCollection
    {
        public AnimationPlayer this[int channel] { get { throw new NotImplementedException(); } }
        public AnimationPlayer Play(string animationName, int channel, TimeSpan blendTime) { throw new NotImplementedException(); }
        public void PlayAnimation(int channel, AnimationPlayer player, TimeSpan blendTime) { throw new NotImplementedException(); }
        public void ClearAnimation(int channel, TimeSpan blendTime) { throw new NotImplementedException(); }
    }
}
