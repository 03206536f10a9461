/*
 * Draws a colored, screen-distorting sphere around a player and ties a sparks sound to its
 * visibility. The outer entity owns visibility and color. The nested Bubble model reads
 * ShieldColor from it on every draw and samples the supplied screen texture for its distortion.
 * ShowShield starts the sound cue on the owner's emitter when the shield appears and stops it when
 * the shield hides.
 */
using System;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Effects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2
{
    public class ShieldBubble : Entity
    {
        private class Bubble : ModelEntity, IScreenDistortion
        {
            /// <summary>
            /// The model is loaded once, on first use of Bubble, so the game instance and its
            /// content manager must exist before any shield is built.
            /// </summary>
            static Model _sphere = AvatarLaserWars2Game.Instance.Content.Load<Model>("TeleportBubble");

            ShieldBubble _shield;

            public Bubble(ShieldBubble shield) : base(_sphere)
            {
                _shield = shield;
                // No culling and read-only depth means both sides of the sphere draw. The sphere
                // is tested against the scene's depth but does not hide what lies behind it.
                this.RasterizerState = RasterizerState.CullNone;
                this.DepthStencilState = DepthStencilState.DepthRead;
                this.DrawPriority = (int)ALW2DrawPriorities.PlayerShield;
                this.AlphaSort = true;
            }

            #region IScreenDistortion

            public Texture2D ScreenBackground { get; set; }

            #endregion

            protected override bool SetEffectParams(ModelMesh mesh, Effect effect, GameTime gameTime, Matrix world, Matrix view, Matrix projection)
            {
                // The sphere's effect must be the engine's custom effect type, or this cast
                // throws.
                DRARAVANEffect fx = (DRARAVANEffect)effect;
                fx.Parameters["DistortionScale"].SetValue(1f);
                fx.ReflectionMap = ScreenBackground;
                // The color is read on each draw, so a change to ShieldColor shows on the next
                // frame.
                fx.EmissiveColor = _shield.ShieldColor;
                return base.SetEffectParams(mesh, effect, gameTime, world, view, projection);
            }
        }

        Bubble _bubble;
        Player _owner;
        SoundCue3D _shieldCue;

        public ShieldBubble(AvatarLaserWars2Game game, Texture2D screenBackground, Player owner)
        {
            _owner = owner;
            _bubble = new Bubble(this);
            _bubble.ScreenBackground = screenBackground;
            Children.Add(_bubble);

            // Starts hidden; ShowShield turns it on.
            Visible = false;
            ShieldColor = Color.White;
        }

        public bool ShowShield
        {
            get { return Visible; }
            set
            {
                // Assigning the value the shield already has returns early. So only one cue plays
                // per show, and a second cue is never started over the first.
                if (Visible == value)
                    return;

                Visible = value;

                if (value)
                    _shieldCue = SoundManager.Instance.PlayInstance("Sparks", _owner.SoundEmitter);
                else
                    StopSound();
            }
        }

        public Color ShieldColor { get; set; }

        public void StopSound()
        {
            // AsAuthored lets the cue end the way it was authored instead of cutting it off. The
            // reference is cleared either way, so the next show starts a fresh cue.
            if (_shieldCue != null && _shieldCue.IsPlaying)
                _shieldCue.Stop(AudioStopOptions.AsAuthored);

            _shieldCue = null;
        }
    }
}
