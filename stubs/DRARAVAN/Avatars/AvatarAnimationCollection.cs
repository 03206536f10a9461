// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.AvatarAnimationCollection: only what the game calls.
using System;
using DRARAVAN.Drawing.Animation;

namespace DRARAVAN.Avatars
{
    // The avatar's animation channels; each holds one player of a clip registered with AvatarAnimationManager.
    public class AvatarAnimationCollection
    {
        AnimationPlayer[] _channels = new AnimationPlayer[8];

        internal AvatarAnimationCollection()
        {
        }

        public AnimationPlayer this[int channel] { get { return _channels[channel]; } }

        public AnimationPlayer Play(string animationName, int channel, TimeSpan blendTime)
        {
            AnimationPlayer player = AvatarAnimationManager.Instance.CreatePlayer(animationName);
            PlayAnimation(channel, player, blendTime);
            return player;
        }

        public void PlayAnimation(int channel, AnimationPlayer player, TimeSpan blendTime)
        {
            _channels[channel] = player;
        }

        public void ClearAnimation(int channel, TimeSpan blendTime)
        {
            _channels[channel] = null;
        }

        internal void Update(TimeSpan elapsed)
        {
            foreach (AnimationPlayer player in _channels)
                if (player != null)
                    player.Update(elapsed);
        }
    }
}
