// Replacement for the DRARAVAN engine's DRARAVAN.Audio.SoundCue3D: only what the game calls.
using System;
using Microsoft.Xna.Framework.Audio;

namespace DRARAVAN.Audio
{
    public class SoundCue3D
    {
        public bool IsPlaying { get; }
        public void Stop(AudioStopOptions options) { throw new NotImplementedException(); }
    }
}
