// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.DistortSkinnedModelEntity: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class DistortSkinnedModelEntity : DRARAVAN.Drawing.ModelEntity
    {
        public DistortSkinnedModelEntity(DRARAVANGame game, Model model, Texture2D screenBackground) : base(model) { throw new NotImplementedException(); }
        public bool Blur { get; set; }
    }
}
