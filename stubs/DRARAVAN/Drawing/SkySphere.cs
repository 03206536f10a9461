// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SkySphere: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class SkySphere : DRARAVAN.Drawing.Entity
    {
        public SkySphere(GraphicsDevice device, float radius, Vector3 center, int segments, Effect effect, Texture texture) { throw new NotImplementedException(); }
    }
}
