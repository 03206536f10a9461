/*
 * Gun model entity that carries a heat particle emitter and a muzzle flash with its own point
 * light as child entities. The three shared assets are loaded once by the static constructor, and
 * each instance picks a reflection map per effect while drawing. ShowMuzzleFlash makes the flash
 * visible, and OnAfterFrame hides it again and gives it a new random size and roll at the barrel
 * tip, so a flash lasts only until the end of the frame in which it was requested.
 */
using System;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Particles;
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing.Lights;
using DRARAVAN.Drawing.Effects;

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    public class GunEntity : ModelEntity
    {
        private static ParticleEffect _heatEffect;
        private static Model _muzzleFlashModel;

        private ModelEntity _muzzleFlash;
        private static Texture2D _defaultReflectionMap;
        private ParticleEmitter _heatEmitter;
        private bool _useWorldEnv;

        public Color EmissiveColor = Color.Magenta;
        public Texture2D EnvironementMap;

        public bool EmitHeat
        {
            get { return _heatEmitter.Emitting; }
            set { _heatEmitter.Emitting = value; }
        }

        public void ShowMuzzleFlash()
        {
            _muzzleFlash.Visible = true;
        }

        /// <summary>
        /// Runs before the first GunEntity is created and needs AvatarLaserWars2Game.Instance and
        /// its content manager to exist by then.
        /// </summary>
        static GunEntity()
        {
            _heatEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\GunHeat");
            _muzzleFlashModel = AvatarLaserWars2Game.Instance.Content.Load<Model>("Weapons\\MuzzleFlash");
            _defaultReflectionMap = AvatarLaserWars2Game.Instance.Content.Load<Texture2D>("Weapons\\Reflection_0");
        }

        public GunEntity(Model gunModel, bool useWorldEnv)
            : base(gunModel)
        {
            // The emitter is attached at the model's heat_node bone and starts off; EmitHeat turns
            // it on and off.
            _heatEmitter = _heatEffect.CreateEmitter(AvatarLaserWars2Game.Instance, _defaultReflectionMap);
            _heatEmitter.LocalToParent = gunModel.Bones["heat_node"].Transform;
            _heatEmitter.Emitting = false;

            Children.Add(_heatEmitter);

            _useWorldEnv = useWorldEnv;

            _muzzleFlash = new ModelEntity(_muzzleFlashModel);
            // With a read-only depth state the flash is hidden by closer geometry but writes no
            // depth of its own, and additive blending brightens whatever lies behind it.
            _muzzleFlash.BlendState = BlendState.Additive;
            _muzzleFlash.DepthStencilState = DepthStencilState.DepthRead;
            _muzzleFlash.Visible = false;

            PointLight l = new PointLight();
            l.FallOff = FallOffType.Linear;
            l.InnerRadius = 0.5f;
            l.OuterRadius = 4f;
            l.LightColor = new Color(255, 255, 190);

            _muzzleFlash.Children.Add(l);
            Children.Add(_muzzleFlash);

            EnableDefaultLighting();
        }

        /// <summary>
        /// Reflection map priority: an explicit EnvironementMap first; then, for guns using the
        /// world environment while the game screen has a WorldEnvMap, the post-process view's last
        /// frame, with Target1 handed to the heat emitter as its background; otherwise the default
        /// map.
        /// </summary>
        protected override bool SetEffectParams(ModelMesh mesh, Effect effect, GameTime gameTime, Matrix world, Matrix view, Matrix projection)
        {
            if (effect is DRARAVANEffect)
            {
                DRARAVANEffect e = (DRARAVANEffect)effect;

                if (EnvironementMap != null)
                {
                    e.ReflectionMap = EnvironementMap;
                }
                else if (_useWorldEnv && AvatarLaserWars2Game.Instance.GameScreen != null && AvatarLaserWars2Game.Instance.GameScreen.WorldEnvMap != null)
                {
                    e.ReflectionMap = AvatarLaserWars2Game.Instance.GameScreen.postProcessView.LastFrame;
                    _heatEmitter.ScreenBackground = AvatarLaserWars2Game.Instance.GameScreen.postProcessView.Target1;
                }
                else
                {
                    e.ReflectionMap = _defaultReflectionMap;
                }

                // EmissiveColor is applied to each DRARAVANEffect and defaults to magenta.
                e.EmissiveColor = EmissiveColor;
            }

            return base.SetEffectParams(mesh, effect, gameTime, world, view, projection);
        }

        private Random rand = new Random();

        protected override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate(gameTime);
        }

        public override void OnAfterFrame()
        {
            // The scale ranges from 0.75 to 1.25 and the roll about Z is a random full turn,
            // placed on the BarrelTip bone, so successive flashes look different.
            _muzzleFlash.LocalToParent = Matrix.CreateScale(0.75f + ((float)rand.NextDouble() / 2f)) *  
                                         Matrix.CreateFromQuaternion(Quaternion.CreateFromAxisAngle(Vector3.UnitZ, (float)rand.NextDouble() * MathHelper.TwoPi)) * 
                                         Skeleton["BarrelTip"].Transform;
            _muzzleFlash.Visible = false;

            base.OnAfterFrame();
        }
    }
}
