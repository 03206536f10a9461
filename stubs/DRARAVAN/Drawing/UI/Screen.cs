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
        public Screen(bool acceptInput, bool drawBehind) { throw new NotImplementedException(); }
        public Screen(bool includeAsMasked) { throw new NotImplementedException(); }
        public static SignedInGamer CurrentGamer { get; }
        public static PlayerIndex? SelectedPlayerIndex { get; set; }
        public event EventHandler<DrawEventArgs> BeforeDraw;
        public event EventHandler<DrawEventArgs> AfterDraw;
        public event EventHandler<InputEventArgs> ProcessingInput;
        public event EventHandler<UpdateEventArgs> Updating;
        public void PopMe() { throw new NotImplementedException(); }
        public virtual void OnPoped() { throw new NotImplementedException(); }
        public virtual void OnLostFocus() { throw new NotImplementedException(); }
        public virtual void Update(DRARAVANGame game, GameTime gameTime) { throw new NotImplementedException(); }
        protected virtual void OnUpdate(DRARAVANGame game, GameTime gameTime) { throw new NotImplementedException(); }
        public virtual void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime) { throw new NotImplementedException(); }
        protected virtual void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime) { throw new NotImplementedException(); }
        protected virtual void OnPlayerInput(GameController controller, GameTime gameTime) { throw new NotImplementedException(); }
    }
}
