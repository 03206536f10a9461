// Replacement for the DRARAVAN engine's DRARAVAN.Audio.SoundCue3D: only what the game calls.
using Microsoft.Xna.Framework.Audio;

namespace DRARAVAN.Audio
{
    public class SoundCue3D
    {
        Cue _cue;
        AudioEmitter _emitter;

        internal SoundCue3D(Cue cue, AudioEmitter emitter)
        {
            _cue = cue;
            _emitter = emitter;
        }

        public bool IsPlaying { get { return _cue.IsPlaying; } }

        public void Stop(AudioStopOptions options)
        {
            _cue.Stop(options);
        }

        internal void Play(AudioListener listener)
        {
            _cue.Apply3D(listener, _emitter);
            _cue.Play();
        }

        // keeps the cue at its emitter; false once it has finished
        internal bool Follow(AudioListener listener)
        {
            if (!_cue.IsPlaying)
                return false;
            _cue.Apply3D(listener, _emitter);
            return true;
        }
    }
}
