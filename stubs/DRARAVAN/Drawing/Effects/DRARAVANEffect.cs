// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Effects.DRARAVANEffect: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.Effects
{
    // Wraps a loaded effect; the reflection map and emissive colour the game sets are kept.
    public class DRARAVANEffect : Microsoft.Xna.Framework.Graphics.Effect
    {
        public DRARAVANEffect(Effect cloneSource) : base(cloneSource)
        {
            DRARAVANEffect source = cloneSource as DRARAVANEffect;
            if (source != null)
            {
                ReflectionMap = source.ReflectionMap;
                EmissiveColor = source.EmissiveColor;
            }
        }

        public Texture2D ReflectionMap { get; set; }
        public Color EmissiveColor { get; set; }

        public override Effect Clone()
        {
            return new DRARAVANEffect(this);
        }
    }
}
