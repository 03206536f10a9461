// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Particles.ParticleEmitter: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.Particles
{
    public class ParticleEmitter : DRARAVAN.Drawing.Entity
    {
        public bool Emitting { get; set; }
        public Texture2D ScreenBackground { get; set; }
        public void Reset() { throw new NotImplementedException(); }
        public void SetInitalPosition(Vector3 position) { throw new NotImplementedException(); }
    }
}
