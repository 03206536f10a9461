/*
 * Builds a reactor core scene object out of two child models: a translucent cylinder that bends
 * the screen image behind it through a displacement map, and an additively blended plasma model.
 * The caller supplies the screen image, which is handed to the distortion child. Both children
 * load their content in static constructors on first use through the game's content manager. The
 * game instance and its content must therefore exist before the first core is built.
 */
using System;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Drawing.Effects;
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing.UI;

namespace DRARAVAN.AvatarLaserWars2.Environment
{
    public class ReactorCore : Entity
    {
        DistortionEffect _distorionEffect = new DistortionEffect();

        public ReactorCore(Texture2D screenBackground)
        {
            _distorionEffect.ScreenBackground = screenBackground;
            Children.Add(_distorionEffect);
            Children.Add(new Plasma());
        }

        

        #region Distortion Effect

        class DistortionEffect : ModelEntity, IScreenDistortion
        {
            #region Screen Map
            /// <summary>
            /// Sets the background image for the shield effect, must be set explicitly by
            /// calling game screen to avoid all kinds of cyclic draw calls.
            /// </summary>
            public Texture2D ScreenBackground
            {
                get { return _backgroundImage; }
                set { _backgroundImage = value; }
            }

            #endregion

            #region Declarations

            static Texture2D _distortionMap;
            Texture2D _backgroundImage;
            static DRARAVANEffect _effect;
            static Model _model;

            #endregion

            #region Constructor
            static DistortionEffect()
            {
                _effect = new DRARAVANEffect(AvatarLaserWars2Game.Instance.Content.Load<Effect>("Environment\\CoreDistortion"));
                _model = AvatarLaserWars2Game.Instance.Content.Load<Model>("Cylinder");
                _distortionMap = AvatarLaserWars2Game.Instance.Content.Load<Texture2D>("HeatNormal");
                // Every mesh part's effect is replaced with its own clone of the distortion
                // effect. The model is static, so these clones are shared by every
                // DistortionEffect instance.
                foreach (ModelMesh mesh in _model.Meshes)
                {
                    // for each modelmeshpart
                    foreach (ModelMeshPart meshpart in mesh.MeshParts)
                    {
                        BasicEffect _defeffect = (BasicEffect)meshpart.Effect;
                        meshpart.Effect = _effect.Clone();
                    }
                }
            }

            public DistortionEffect()
                : base(_model)
            {
                // The cylinder sits 2 units below the core's origin and is scaled 17 along the
                // model's Z axis and 2 along X and Y, then given a quarter turn about the X axis.
                LocalPosition = new Vector3(0f, -2f, 0f);
                LocalScale = new Vector3(2f, 2f, 17f);
                LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Right, Angle.FromDegrees(90.0f).Radians);
                // Depth is tested but not written, so this translucent shape does not hide objects
                // drawn after it. Alpha sorting orders it among other transparent entities, and it
                // shares the player shield's draw priority.
                DepthStencilState = DepthStencilState.DepthRead;
                DrawPriority = (int)ALW2DrawPriorities.PlayerShield;
                AlphaSort = true;
            }

            #endregion

            #region Draw Logic

            protected override bool SetEffectParams(ModelMesh mesh, Effect effect, GameTime gameTime, Matrix world, Matrix view, Matrix projection)
            {
                // The effect clones are shared across instances, so each draw rebinds this
                // instance's screen image, along with the shared displacement map, before handing
                // on to the base method.
                effect.Parameters["ScreenMap"].SetValue(_backgroundImage);
                effect.Parameters["DisplacementMap"].SetValue(_distortionMap);
                return base.SetEffectParams(mesh, effect, gameTime, world, view, projection);
            }

            #endregion
        }
        #endregion

        #region Plasma Effect

        class Plasma : ModelEntity
        {
            static Model _model;

            public Plasma()
                : base(_model)
            {
                // Additive blending brightens whatever lies behind the plasma. Depth is read but
                // not written, as for the distortion cylinder.
                BlendState = BlendState.Additive;
                DepthStencilState = DepthStencilState.DepthRead;
                DrawPriority = 3;
                AlphaSort = true;
            }

            static Plasma()
            {
                _model = AvatarLaserWars2Game.Instance.Content.Load<Model>("Environment\\ReactorCore");
            }
        }

        #endregion
    }
}
