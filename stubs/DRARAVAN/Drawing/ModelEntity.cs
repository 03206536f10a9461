// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.ModelEntity: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Animation;

namespace DRARAVAN.Drawing
{
    // Draws a Model through its (animated) skeleton. Clips come from Model.Tag, a clip-name to AnimationClip dictionary.
    public class ModelEntity : DRARAVAN.Drawing.Entity
    {
        AnimationPlayer _clip;
        Matrix[] _absolute;

        public ModelEntity(Model model)
        {
            Model = model;
            Skeleton = new Skeleton(model);
            _absolute = new Matrix[Skeleton.Bones.Length];
        }

        public Model Model { get; }
        public Skeleton Skeleton { get; }
        public BlendState BlendState { get; set; }
        public DepthStencilState DepthStencilState { get; set; }
        public RasterizerState RasterizerState { get; set; }
        public SamplerState SamplerState { get; set; }
        public bool AlphaSort { get; set; }

        public void EnableDefaultLighting()
        {
            if (Model != null)
                foreach (ModelMesh mesh in Model.Meshes)
                    foreach (Effect effect in mesh.Effects)
                        if (effect is BasicEffect)
                            ((BasicEffect)effect).EnableDefaultLighting();
        }

        public AnimationPlayer PlayClip(string clipName, bool loop, TimeSpan blendTime)
        {
            _clip = new AnimationPlayer(clipName, ((IDictionary<string, AnimationClip>)Model.Tag)[clipName], loop);
            return _clip;
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            if (_clip != null)
            {
                _clip.Update(gameTime.ElapsedGameTime);
                Bone[] bones = Skeleton.Bones;
                Matrix[] transforms = new Matrix[bones.Length];
                for (int i = 0; i < bones.Length; i++)
                    transforms[i] = bones[i].Transform;
                _clip.GetBoneTransforms(transforms);
                for (int i = 0; i < bones.Length; i++)
                    bones[i].Transform = transforms[i];
            }
            base.OnUpdate(gameTime);
        }

        public override void Draw(GraphicsDevice device, GameTime gameTime, Matrix view, Matrix projection)
        {
            if (Model == null || Model.Meshes.Count == 0)
                return;
            Bone[] bones = Skeleton.Bones;
            for (int i = 0; i < bones.Length; i++)
                _absolute[i] = bones[i].ParentIndex < 0 ? bones[i].Transform : bones[i].Transform * _absolute[bones[i].ParentIndex];
            device.BlendState = BlendState ?? BlendState.Opaque;
            device.DepthStencilState = DepthStencilState ?? DepthStencilState.Default;
            device.RasterizerState = RasterizerState ?? RasterizerState.CullCounterClockwise;
            device.SamplerStates[0] = SamplerState ?? SamplerState.LinearWrap;
            Matrix world = LocalToWorld;
            foreach (ModelMesh mesh in Model.Meshes)
            {
                bool draw = true;
                foreach (Effect effect in mesh.Effects)
                    draw &= SetEffectParams(mesh, effect, gameTime, _absolute[mesh.ParentBone.Index] * world, view, projection);
                if (draw)
                    mesh.Draw();
            }
        }

        protected virtual bool SetEffectParams(ModelMesh mesh, Effect effect, GameTime gameTime, Matrix world, Matrix view, Matrix projection)
        {
            IEffectMatrices matrices = effect as IEffectMatrices;
            if (matrices != null)
            {
                matrices.World = world;
                matrices.View = view;
                matrices.Projection = projection;
            }
            else
            {
                SetParameter(effect, "World", world);
                SetParameter(effect, "View", view);
                SetParameter(effect, "Projection", projection);
            }
            BasicEffect basic = effect as BasicEffect;
            if (basic != null)
            {
                basic.DiffuseColor = EntityColor.ToVector3();
                basic.Alpha = EntityColor.A / 255f;
            }
            return true;
        }

        static void SetParameter(Effect effect, string name, Matrix value)
        {
            EffectParameter parameter = effect.Parameters[name];
            if (parameter != null)
                parameter.SetValue(value);
        }
    }
}
