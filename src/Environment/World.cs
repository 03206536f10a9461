/*
 * Assembles a playable level as one entity. The full constructor attaches a reactor-core particle
 * emitter and the ReactorCore at named bones of the nodes model, wraps the environment model in a
 * Ground and the alpha model in a GroundAlpha, and adds the additive model with additive blending.
 * It also keeps the two collision trees and turns every bone whose name matches L_TYPE<n>_ into a
 * child PointLight. The parameterless constructor builds none of this and leaves the empty trees
 * from the field initializers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing;
using DRARAVAN;
using DRARAVAN.Drawing.Collision;
using DRARAVAN.Drawing.Lights;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Drawing.Particles;

namespace DRARAVAN.AvatarLaserWars2.Environment
{
    /// <summary>Represents the overall level for Avatar Laser Wars</summary>
    public class World : Entity
    {
        public BSPTree _collsion = new BSPTree();
        public BSPTree _railingCollsion = new BSPTree();
        public const float GroundLevel = 0.07f;

        /// <summary>
        /// Matches names such as "L_TYPE4_Lamp", capturing the digits 4 as LightType.
        /// </summary>
        public static Regex findLightName = new Regex(@"L_TYPE(?<LightType>\d+)_", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        void SetupLights(Model model)
        {
            foreach (ModelBone b in model.Bones)
            {

                // regex search the model's nodes for light information.
                Match m = findLightName.Match(b.Name);
                if (m.Success)
                {

                    // create a new point light and attach it to the correct nodes based on their location.
                    PointLight point = new PointLight();
                    point.FallOff = FallOffType.Linear;

                    // The group holds only digits, so Parse throws only when the number exceeds
                    // the int range.
                    int lightType = int.Parse(m.Groups["LightType"].Value);

                    // Types 1 to 15 each set a color and an inner and outer radius; any other
                    // number leaves the PointLight's default color and radii.
                    switch (lightType)
                    {
                        case 1: point.LightColor = new Color(255, 255, 255); point.InnerRadius = 1.5f; point.OuterRadius = 5f; break;
                        case 2: point.LightColor = new Color(85, 83, 112); point.InnerRadius = 3f; point.OuterRadius = 7.5f; break;
                        case 3: point.LightColor = new Color(255, 255, 255); point.InnerRadius = 1.5f; point.OuterRadius = 3f; break;
                        case 4: point.LightColor = new Color(112, 255, 119); point.InnerRadius = 3f; point.OuterRadius = 5f; break;
                        case 5: point.LightColor = new Color(96, 128, 109); point.InnerRadius = 3f; point.OuterRadius = 4.5f; break;
                        case 6: point.LightColor = new Color(0, 164, 46); point.InnerRadius = 2f; point.OuterRadius = 3.5f; break;
                        case 7: point.LightColor = new Color(170, 40, 0); point.InnerRadius = 2f; point.OuterRadius = 3.5f; break;
                        case 8: point.LightColor = new Color(191, 255, 218); point.InnerRadius = 1.5f; point.OuterRadius = 3.5f; break;
                        case 9: point.LightColor = new Color(230, 0, 0); point.InnerRadius = 4.5f; point.OuterRadius = 9f; break;
                        case 10: point.LightColor = new Color(0, 47, 100); point.InnerRadius = 1.5f; point.OuterRadius = 5f; break;
                        case 11: point.LightColor = new Color(0, 94, 200); point.InnerRadius = 2.5f; point.OuterRadius = 3.75f; break;
                        case 12: point.LightColor = new Color(118, 115, 59); point.InnerRadius = 2.5f; point.OuterRadius = 5.5f; break;
                        case 13: point.LightColor = new Color(220, 207, 0); point.InnerRadius = 2.5f; point.OuterRadius = 5f; break;
                        case 14: point.LightColor = new Color(110, 104, 0); point.InnerRadius = 1f; point.OuterRadius = 2f; break;
                        case 15: point.LightColor = new Color(34, 8, 0); point.InnerRadius = 10f; point.OuterRadius = 11f; break;
                    }

                    /// fix the rotations based on the headers we skipped
                    Vector3 p;
                    Quaternion r;
                    Vector3 s;
                    // Scale is dropped, and the position is used as it is.
                    b.Transform.Decompose(out s, out r, out p);
                    EulerAngle eAngles = new EulerAngle(r);
                    // Only the yaw of the bone's rotation is kept, rebuilt as a turn about
                    // Vector3.Down, so any pitch or roll in the bone is lost.
                    r = Quaternion.CreateFromAxisAngle(Vector3.Down, eAngles.Yaw.Radians);
                    /// set the lights position, rotation and add it to the children list.
                    point.LocalPosition = p;
                    point.LocalRotation = r;
                    Children.Add(point);
                }

            }
        }

        /// have to use core effects as theres no way to set the effect using the .model Particle
        static ParticleEffect _coreEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>(@"ParticleEffects\ReactorCore");
        private ParticleEmitter _coreEmitter;

        public bool ValidSpawnPoint(Vector3 location)
        {
            return (true);
        }

        public World()
        {
        }

        /// <summary>Creates a new world using the given data</summary>
        /// <param name="envModel">Environment model</param>
        /// <param name="envAlpha">Alpha components of environment model</param>
        /// <param name="collsionModel">Collision for the level</param>
        /// <param name="additive">Additive components of environment model</param>
        /// <param name="nodes">Model containing lights</param>
        public World(Model envModel, Model envAlpha, BSPTree collsionModel,BSPTree railings, Model additive, Model nodes, ReactorCore core)
        {
            _coreEmitter = _coreEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            Children.Add(_coreEmitter);
            // The emitter is placed by the full transform of the Effect_ReactorParticles bone,
            // which the nodes model must contain.
            _coreEmitter.LocalToParent = nodes.Bones["Effect_ReactorParticles"].Transform;
            _coreEmitter.LocalScale = Vector3.One;
            _coreEmitter.Emitting = true;

            _railingCollsion = railings;
            _collsion = collsionModel;
            groundEnt = new Ground(envModel);
            groundAlpha = new GroundAlpha(envAlpha);
            // The additive model is kept only as a child; no field references it.
            ModelEntity additiveEnt = new ModelEntity(additive);

            groundEnt.DrawPriority = -3;
            groundAlpha.DrawPriority = -2;

            Children.Add(groundEnt);
            Children.Add(groundAlpha);

            additiveEnt.BlendState = BlendState.Additive;
            // DepthRead tests against the depth buffer without writing to it, so additive geometry
            // is hidden behind solid geometry yet never hides what is drawn after it.
            additiveEnt.DepthStencilState = DepthStencilState.DepthRead;
            Children.Add(additiveEnt);

            Collidee = true;

            // The lights come from the nodes model, the same model that supplies the two effect
            // bones.
            SetupLights(nodes);

            Children.Add(core);

            // Only the translation of the Effect_Reactor bone is used; the core keeps its own
            // rotation and scale.
            core.LocalPosition = nodes.Bones["Effect_Reactor"].Transform.Translation;
        }

        private Ground groundEnt;
        private GroundAlpha groundAlpha;
    }
}
