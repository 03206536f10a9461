// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.ModelEntity: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Animation;

namespace DRARAVAN.Drawing
{
    public class ModelEntity : DRARAVAN.Drawing.Entity
    {
        public ModelEntity(Model model) { throw new NotImplementedException(); }
        public Model Model { get; }
        public Skeleton Skeleton { get; }
        public BlendState BlendState { get; set; }
        public DepthStencilState DepthStencilState { get; set; }
        public RasterizerState RasterizerState { get; set; }
        public SamplerState SamplerState { get; set; }
        public bool AlphaSort { get; set; }
        public void EnableDefaultLighting() { throw new NotImplementedException(); }
        public AnimationPlayer PlayClip(string clipName, bool loop, TimeSpan blendTime) { throw new NotImplementedException(); }
        protected virtual bool SetEffectParams(ModelMesh mesh, Effect effect, GameTime gameTime, Matrix world, Matrix view, Matrix projection) { throw new NotImplementedException(); }
    }
}
