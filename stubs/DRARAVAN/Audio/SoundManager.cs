// Replacement for the DRARAVAN engine's DRARAVAN.Audio.SoundManager: only what the game calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DRARAVAN.Audio
{
    public class SoundManager
    {
        public static SoundManager Instance { get; } = new SoundManager();
        public static AudioListener ActiveListener { get; set; }
        // Not the engine's: each cue's name as it starts, for whoever listens (tests).
        public event System.Action<string> CueStarted;

        AudioEngine _engine;
        SoundBank _soundBank;
        bool _silent;
        List<SoundCue3D> _cues3D = new List<SoundCue3D>();

        public void Load(string name)
        {
            _engine = new AudioEngine("Content/" + name + ".xgs");
            try
            {
                new WaveBank(_engine, "Content/" + name + ".xwb");
            }
            catch (NoAudioHardwareException)
            {
                // no audio device: cues are created but never played
                _silent = true;
            }
            _soundBank = new SoundBank(_engine, "Content/" + name + ".xsb");
            DRARAVANGame.Instance.Components.Add(new Updater());
        }

        public Cue PlayInstance(string cueName)
        {
            Cue cue = _soundBank.GetCue(cueName);
            CueStarted?.Invoke(cueName);
            if (!_silent)
                cue.Play();
            return cue;
        }

        public SoundCue3D PlayInstance(string cueName, AudioEmitter emitter)
        {
            SoundCue3D sound = new SoundCue3D(_soundBank.GetCue(cueName), emitter);
            CueStarted?.Invoke(cueName);
            if (!_silent)
            {
                sound.Play(ActiveListener);
                lock (_cues3D)
                    _cues3D.Add(sound);
            }
            return sound;
        }

        public AudioCategory GetCatagory(string name)
        {
            return _engine.GetCategory(name);
        }

        public void SetGlobalVarible(string name, float value)
        {
            _engine.SetGlobalVariable(name, value);
        }

        void Update()
        {
            if (_silent)
                return;
            _engine.Update();
            lock (_cues3D)
                _cues3D.RemoveAll(cue => !cue.Follow(ActiveListener));
        }

        class Updater : GameComponent
        {
            public Updater() : base(DRARAVANGame.Instance) { }

            public override void Update(GameTime gameTime)
            {
                Instance.Update();
            }
        }
    }
}
