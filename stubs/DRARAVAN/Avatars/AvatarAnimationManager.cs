// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.AvatarAnimationManager: only what the game calls.
using System.Collections.Generic;
using DRARAVAN.Drawing.Animation;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.Avatars
{
    // Named avatar animations. The bone masks only matter to a real avatar skeleton, so they are not kept.
    public class AvatarAnimationManager
    {
        Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        Dictionary<string, bool> _looping = new Dictionary<string, bool>();

        public static AvatarAnimationManager Instance { get; } = new AvatarAnimationManager();

        public void RegisterAnimation(string name, AnimationClip clip, bool looping)
        {
            lock (_clips)
            {
                _clips[name] = clip;
                _looping[name] = looping;
            }
        }

        public void RegisterAnimation(string name, AnimationClip clip, bool looping, IList<AvatarBone> bones)
        {
            RegisterAnimation(name, clip, looping);
        }

        public void RegisterAnimation(string name, AnimationClip clip, bool looping, IList<AvatarBone> bones, IList<AvatarBone> maskedBones)
        {
            RegisterAnimation(name, clip, looping);
        }

        internal AnimationPlayer CreatePlayer(string name)
        {
            lock (_clips)
            {
                return new AnimationPlayer(name, _clips[name], _looping[name]);
            }
        }
    }
}
