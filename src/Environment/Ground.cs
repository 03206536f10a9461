/*
 * Draws the level's ground model with a shader that takes up to 16 point lights. Each mesh part's
 * effect is wrapped in a LightEffect at construction. OnUpdate then gathers lights from the scene
 * into four parallel arrays, SetEffectParams hands those arrays and the active count to each
 * LightEffect, and OnApply uploads them to the shader. The arrays are refilled on every update, so
 * draws see the lights from the most recent update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Effects;
using DRARAVAN.Drawing.Lights;

namespace DRARAVAN.AvatarLaserWars2.Environment
{
    /// <summary>Represents the ground environment for AvatarLaserWars2</summary>
    public class Ground : ModelEntity
    {
        const int MaxLights = 16;
        /// <summary>
        /// Number of leading slots in the four arrays filled this update, from 0 to MaxLights.
        /// </summary>
        int _activeLights;

        Vector3[] LightPos = new Vector3[MaxLights];
        Vector3[] LightColor = new Vector3[MaxLights];
        float[] LightInnerRadius = new float[MaxLights];
        float[] InvEdgeRadius = new float[MaxLights];

        /// <summary>Create a new ground using the given world model</summary>
        /// <param name="model">World model</param>
        public Ground(Model model)
            : base(model)
        {
            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = new LightEffect((DRARAVANEffect)part.Effect);
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            Scene scene = Scene;

            _activeLights = 0;
            // Lights are taken in scene order, and the loop stops once 16 slots are filled; with
            // 20 eligible lights, the last 4 are ignored.
            for (int i = 0;  i < scene.Lights.Count && _activeLights < MaxLights ;  ++i)
            {
                Light light = scene.Lights[i];
                // Lights whose parent is a World take no slot.
                if (light.Parent is World) continue;

                LightPos[_activeLights] = light.WorldPosition;
                LightColor[_activeLights] = light.LightColor.ToVector3();
                LightInnerRadius[_activeLights] = light.InnerRadius;
                // Stores the reciprocal of the falloff band width: inner 1.5 and outer 5 give 1 /
                // 3.5 ≈ 0.286. Equal radii make this a float division by zero, which yields
                // infinity rather than throwing.
                InvEdgeRadius[_activeLights] = 1 / (light.OuterRadius - light.InnerRadius);
                ++_activeLights;
            }

            // Unused slots get zero color, so values left from an update with more lights add
            // nothing.
            for (int i = _activeLights ;  i < MaxLights ;  ++i)
                LightColor[i] = Vector3.Zero;

            base.OnUpdate(gameTime);
        }

        public override void Draw(GraphicsDevice device, GameTime gameTime, Matrix view, Matrix projection)
        {
            base.Draw(device, gameTime, view, projection);
        }

        protected override bool SetEffectParams(ModelMesh mesh, Effect effect, GameTime gameTime, Matrix world, Matrix view, Matrix projection)
        {
            LightEffect le = effect as LightEffect;
            if (le != null)
            {
                // These assignments share the Ground's arrays by reference rather than copying
                // them, so the arrays LightEffect allocates for itself are replaced on the first
                // call.
                le.LightPos = LightPos;
                le.LightColor = LightColor;
                le.LightInnerRadius = LightInnerRadius;
                le.InvEdgeRadius = InvEdgeRadius;
                le.ActiveLights = _activeLights;
            }

            return base.SetEffectParams(mesh, effect, gameTime, world, view, projection);
        }

        class LightEffect : DRARAVANEffect
        {
            EffectParameter LightPosParam;
            EffectParameter LightColorParam;
            EffectParameter LightInnerRadiusParam;
            EffectParameter InvEdgeRadiusParam;
            EffectParameter ActiveLightsParam;

            public int ActiveLights;
            public Vector3[] LightPos = new Vector3[MaxLights];
            public Vector3[] LightColor = new Vector3[MaxLights];
            public float[] LightInnerRadius = new float[MaxLights];
            public float[] InvEdgeRadius = new float[MaxLights];

            public LightEffect(DRARAVANEffect effect)
                : base(effect)
            {
                LightPosParam = this.Parameters["LightPos"];
                LightColorParam = this.Parameters["LightColor"];
                LightInnerRadiusParam = this.Parameters["LightInnerRadius"];
                InvEdgeRadiusParam = this.Parameters["InvEdgeRadius"];
                // The active light count goes to the shader parameter named LightCount.
                ActiveLightsParam = this.Parameters["LightCount"];
            }

            protected override void OnApply()
            {
                LightPosParam.SetValue(LightPos);
                LightColorParam.SetValue(LightColor);
                LightInnerRadiusParam.SetValue(LightInnerRadius);
                InvEdgeRadiusParam.SetValue(InvEdgeRadius);
                ActiveLightsParam.SetValue(ActiveLights);

                base.OnApply();
            }
        }
    }
}
