// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Particles.ParticleEmitter: only what the game calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.Particles
{
    // Emits the effect's particles along its path; a burst effect (EmitDuration > 0) leaves its parent once they are gone.
    public class ParticleEmitter : DRARAVAN.Drawing.Entity
    {
        readonly ParticleEffect _effect;
        readonly List<Particle> _particles = new List<Particle>();
        int _generation;
        float _emitTime, _toEmit;
        Vector3? _lastPosition;

        internal ParticleEmitter(ParticleEffect effect)
        {
            _effect = effect;
            _generation = effect.Generation;
        }

        public bool Emitting { get; set; }
        public Texture2D ScreenBackground { get; set; }

        public void Reset()
        {
            _particles.Clear();
            _emitTime = _toEmit = 0;
            _lastPosition = null;
            _generation = _effect.Generation;
        }

        public void SetInitalPosition(Vector3 position)
        {
            _lastPosition = position;
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_generation != _effect.Generation)
            {
                Reset();
                Emitting = false;
                _emitTime = _effect.EmitDuration;
            }
            for (int i = _particles.Count - 1; i >= 0; i--)
                if ((_particles[i].Age += dt) >= _effect.ParticleLifetime)
                    _particles.RemoveAt(i);
            Vector3 position = WorldPosition;
            if (Emitting)
            {
                _toEmit += _effect.ParticlesPerSecond * dt;
                Vector3 from = _lastPosition ?? position;
                for (int n = (int)_toEmit, i = 0; i < n; i++)
                    _particles.Add(new Particle { Position = Vector3.Lerp(from, position, (i + 1f) / n) });
                _toEmit -= (int)_toEmit;
                _emitTime += dt;
                if (_effect.EmitDuration > 0 && _emitTime >= _effect.EmitDuration)
                    Emitting = false;
            }
            _lastPosition = position;
            if (!Emitting && _effect.EmitDuration > 0 && _emitTime >= _effect.EmitDuration && _particles.Count == 0)
                RemoveFromParent();
            base.OnUpdate(gameTime);
        }

        class Particle
        {
            public Vector3 Position;
            public float Age;
        }
    }
}
