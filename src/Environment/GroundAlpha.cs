/*
 * A model entity drawn as a transparent layer: it reads depth without writing it, alpha-blends,
 * and samples textures anisotropically with wrapping so they tile.
 */
using System;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Collision;
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2.Environment
{
    public class GroundAlpha : ModelEntity
    {
        public GroundAlpha(Microsoft.Xna.Framework.Graphics.Model model)
            : base(model)
        {
            this.DepthStencilState = DepthStencilState.DepthRead;
            this.SamplerState = SamplerState.AnisotropicWrap;
            this.BlendState = BlendState.AlphaBlend;
        }
    }
}
