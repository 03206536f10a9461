// Replacement for the DRARAVAN engine's DRARAVAN.Audio.SoundManager: only what the game calls.
using System;
using Microsoft.Xna.Framework.Audio;

namespace DRARAVAN.Audio
{
    public class SoundManager
    {
        public static SoundManager Instance { get; }
        public static AudioListener ActiveListener { get; set; }
        public void Load(string name) { throw new NotImplementedException(); }
        public Cue PlayInstance(string cueName) { throw new NotImplementedException(); }
        public SoundCue3D PlayInstance(string cueName, AudioEmitter emitter) { throw new NotImplementedException(); }
        public AudioCategory GetCatagory(string name) { throw new NotImplementedException(); }
        public void SetGlobalVarible(string name, float value) { throw new NotImplementedException(); }
    }
}
