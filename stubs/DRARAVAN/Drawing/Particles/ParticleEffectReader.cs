// Content reader for the engine's ParticleEffect (.xnb: emit duration, particles per second, particle lifetime, as floats).
using Microsoft.Xna.Framework.Content;

namespace DRARAVAN.Drawing.Particles
{
    internal class ParticleEffectReader : ContentTypeReader<ParticleEffect>
    {
        protected override ParticleEffect Read(ContentReader input, ParticleEffect existingInstance)
        {
            return new ParticleEffect { EmitDuration = input.ReadSingle(), ParticlesPerSecond = input.ReadSingle(), ParticleLifetime = input.ReadSingle() };
        }
    }
}
