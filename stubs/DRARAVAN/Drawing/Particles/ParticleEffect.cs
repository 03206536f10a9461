// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Particles.ParticleEffect: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.Particles
{
    public class ParticleEffect
    {
        public ParticleEmitter CreateEmitter(DRARAVANGame game) { throw new NotImplementedException(); }
        public ParticleEmitter CreateEmitter(DRARAVANGame game, Texture2D screenBackground) { throw new NotImplementedException(); }
        public void Flush() { throw new NotImplementedException(); }
    }
}
