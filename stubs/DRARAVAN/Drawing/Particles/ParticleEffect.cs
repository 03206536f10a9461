// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Particles.ParticleEffect: only what the game calls.
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.Particles
{
    public class ParticleEffect
    {
        // Seconds an emitter emits after Reset (0: until Emitting is cleared), particles per second, seconds a particle lives.
        internal float EmitDuration, ParticlesPerSecond, ParticleLifetime;
        internal int Generation;

        public ParticleEmitter CreateEmitter(DRARAVANGame game)
        {
            return new ParticleEmitter(this);
        }

        public ParticleEmitter CreateEmitter(DRARAVANGame game, Texture2D screenBackground)
        {
            ParticleEmitter e = new ParticleEmitter(this);
            e.ScreenBackground = screenBackground;
            return e;
        }

        // Ends every emitter made from this effect and drops its particles.
        public void Flush()
        {
            Generation++;
        }
    }
}
