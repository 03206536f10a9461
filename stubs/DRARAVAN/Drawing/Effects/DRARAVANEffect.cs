// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Effects.DRARAVANEffect: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.Effects
{
    public class DRARAVANEffect : Microsoft.Xna.Framework.Graphics.Effect
    {
        public DRARAVANEffect(Effect cloneSource) : base(cloneSource) { throw new NotImplementedException(); }
        public Texture2D ReflectionMap { get; set; }
        public Color EmissiveColor { get; set; }
    }
}
