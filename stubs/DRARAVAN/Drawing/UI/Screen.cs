// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.Screen: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.Drawing.UI
{
    public class Screen
    {
        internal readonly bool AcceptInput;
        internal readonly bool DrawBehind;
        internal ScreenGroup Group;

        public Screen(bool acceptInput, bool drawBehind)
        {
            AcceptInput = acceptInput;
            DrawBehind = drawBehind;
        }

        public Screen(bool includeAsMasked) : this(true, false) { }

        public static SignedInGamer CurrentGamer { get { return SelectedPlayerIndex == null ? null : Gamer.SignedInGamers[SelectedPlayerIndex.Value]; } }
        public static PlayerIndex? SelectedPlayerIndex { get; set; }
        public event EventHandler<DrawEventArgs> BeforeDraw;
        public event EventHandler<DrawEventArgs> AfterDraw;
        public event EventHandler<InputEventArgs> ProcessingInput;
        public event EventHandler<UpdateEventArgs> Updating;

        public void PopMe()
        {
            ScreenGroup group = Group;
            if (group != null)
                group.Remove(this);
        }

        public virtual void OnPoped() { }
        public virtual void OnLostFocus() { }

        public virtual void Update(DRARAVANGame game, GameTime gameTime)
        {
            Updating?.Invoke(this, new UpdateEventArgs());
            OnUpdate(game, gameTime);
        }

        protected virtual void OnUpdate(DRARAVANGame game, GameTime gameTime) { }

        public virtual void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            BeforeDraw?.Invoke(this, new DrawEventArgs(device, gameTime));
            OnDraw(device, spriteBatch, gameTime);
            AfterDraw?.Invoke(this, new DrawEventArgs(device, gameTime));
        }

        protected virtual void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime) { }

        protected virtual void OnPlayerInput(GameController controller, GameTime gameTime) { }

        internal virtual void ProcessInput(InputManager input, GameTime gameTime)
        {
            ProcessingInput?.Invoke(this, new InputEventArgs(input));
            OnPlayerInput(input.Controller, gameTime);
        }

        internal void PlaySound(string cue)
        {
            if (cue != null)
                DRARAVAN.Audio.SoundManager.Instance.PlayInstance(cue);
        }
    }
}
