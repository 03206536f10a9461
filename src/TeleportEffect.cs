/*
 * Plays a short teleport effect at a world position. The constructor plays the "Teleport" sound
 * from an emitter at that position and attaches a stretched distortion bubble as a child. Update
 * ramps the bubble's distortion up and back down over a half-second one-shot timer, then removes
 * the entity from its parent. On each draw, the nested bubble passes that blend value and the game
 * screen's environment map to its shader.
 */
using System;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing.Effects;
using Microsoft.Xna.Framework.Audio;

namespace DRARAVAN.AvatarLaserWars2
{
    public class TeleportEffect : Entity
    {
        private class TeleportBubble : ModelEntity, IScreenDistortion
        {
            /// <summary>
            /// Loaded once per type through the game instance's content manager, so
            /// AvatarLaserWars2Game.Instance must exist before the first bubble is built.
            /// </summary>
            static Model _sphere = AvatarLaserWars2Game.Instance.Content.Load<Model>("TeleportBubble");

            public float EffectBlender;

            public TeleportBubble() : base(_sphere)
            {
                this.RasterizerState = RasterizerState.CullNone;
            }

            #region IScreenDistortion

            public Texture2D ScreenBackground { get; set; }

            #endregion
            protected override bool SetEffectParams(ModelMesh mesh, Effect effect, GameTime gameTime, Matrix world, Matrix view, Matrix projection)
            {
                // The cast requires every mesh effect on the bubble model to be a DRARAVANEffect
                // exposing a "DistortionScale" parameter.
                DRARAVANEffect fx = (DRARAVANEffect)effect;
                fx.Parameters["DistortionScale"].SetValue(EffectBlender);
                fx.ReflectionMap = AvatarLaserWars2Game.Instance.GameScreen.WorldEnvMap;
                return base.SetEffectParams(mesh, effect, gameTime, world, view, projection);
            }
        }

        TeleportBubble _bubble;
        Timers.OneShotTimer _lifetime;

        public TeleportEffect(Vector3 Position)
        {
            AudioEmitter emitter = new AudioEmitter();
            emitter.Position = Position;
            Audio.SoundManager.Instance.PlayInstance("Teleport", emitter);
            _bubble = new TeleportBubble();
            // Made twice as tall as it is wide and raised one unit from the entity's origin.
            _bubble.LocalScale = new Vector3(1, 2, 1);
            _bubble.LocalPosition = new Vector3(0,1, 0);

            this.LocalPosition = Position;
            Children.Add(_bubble);

            _lifetime = new Timers.OneShotTimer(TimeSpan.FromSeconds(.5));
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            // Triangle ramp from the previous frame's progress, read before the timer advances: 0
            // gives 0, 0.25 gives 0.5, 0.5 gives 1 and 1 gives 0, so distortion peaks at a quarter
            // second.
            _bubble.EffectBlender = 1 - Math.Abs((_lifetime.PercentComplete * 2) - 1);

            _lifetime.Update(gameTime.ElapsedGameTime);
            if (_lifetime.Expired)
            {
                RemoveFromParent();
            }
            base.Update(game, gameTime);
        }
    }
}
