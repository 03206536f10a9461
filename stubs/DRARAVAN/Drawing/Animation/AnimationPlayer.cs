// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Animation.AnimationPlayer: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Animation
{
    public class AnimationPlayer
    {
        float _progress;
        bool _paused;

        public AnimationPlayer(string name, AnimationClip clip, bool looping)
        {
            Name = name;
            Clip = clip;
            Looping = looping;
            Speed = 1;
        }

        public string Name { get; }
        public AnimationClip Clip { get; }
        public float Speed { get; set; }
        public TimeSpan Duration { get { return Clip.Duration; } }
        public bool Reversed { get; set; }
        public bool Looping { get; set; }
        public bool PingPong { get; set; }
        public bool Finished { get { return !Looping && _progress >= 1; } }

        // Share of the playback done: 0 at the start, 1 at the end, whichever way the clip runs.
        public float Progress
        {
            get { return _progress; }
            set { _progress = MathHelper.Clamp(value, 0, 1); }
        }

        // The current time inside the clip.
        public TimeSpan Position
        {
            get { return TimeSpan.FromTicks((long)(Duration.Ticks * (Reversed ? 1 - _progress : _progress))); }
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Update(TimeSpan elapsed)
        {
            if (_paused || Finished)
                return;
            if (Duration <= TimeSpan.Zero)
            {
                _progress = 1;
                return;
            }
            _progress += (float)(elapsed.TotalSeconds / Duration.TotalSeconds) * Speed;
            if (_progress < 1)
                return;
            if (!Looping)
                _progress = 1;
            else
            {
                if (PingPong && ((int)_progress & 1) == 1)
                    Reversed = !Reversed;
                _progress -= (float)Math.Floor(_progress);
            }
        }

        // Writes the clip's pose at Position into the bones it animates (keys are blended linearly).
        public void GetBoneTransforms(Matrix[] boneTransforms)
        {
            var keys = Clip.Keyframes;
            TimeSpan time = Position;
            for (int i = 0; i < keys.Count; i++)
            {
                var k = keys[i];
                if (k.Time > time || k.Bone >= boneTransforms.Length)
                    continue;
                int j = i + 1;
                while (j < keys.Count && keys[j].Bone != k.Bone)
                    j++;
                if (j == keys.Count)
                    boneTransforms[k.Bone] = k.Transform;
                else if (keys[j].Time > time)
                    boneTransforms[k.Bone] = Blend(k.Transform, keys[j].Transform, (float)((time - k.Time).TotalSeconds / (keys[j].Time - k.Time).TotalSeconds));
            }
        }

        static Matrix Blend(Matrix a, Matrix b, float amount)
        {
            Vector3 sa, sb, ta, tb;
            Quaternion ra, rb;
            a.Decompose(out sa, out ra, out ta);
            b.Decompose(out sb, out rb, out tb);
            return Matrix.CreateScale(Vector3.Lerp(sa, sb, amount)) * Matrix.CreateFromQuaternion(Quaternion.Slerp(ra, rb, amount)) * Matrix.CreateTranslation(Vector3.Lerp(ta, tb, amount));
        }
    }
}
