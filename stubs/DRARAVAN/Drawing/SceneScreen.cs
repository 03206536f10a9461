// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SceneScreen: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class SceneScreen : DRARAVAN.Drawing.UI.Screen
    {
        HashSet<RenderTarget2D> _cleared = new HashSet<RenderTarget2D>();
        TimeSpan _totalTime;

        public SceneScreen(bool acceptInput, bool drawBehind) : base(acceptInput, drawBehind)
        {
            TimeFactor = 1;
        }

        public List<Scene> Scenes { get; } = new List<Scene>();
        public List<View> Views { get; } = new List<View>();
        public float TimeFactor { get; set; }

        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            TimeSpan elapsed = TimeSpan.FromTicks((long)(gameTime.ElapsedGameTime.Ticks * TimeFactor));
            _totalTime += elapsed;
            GameTime sceneTime = new GameTime(_totalTime, elapsed);
            foreach (Scene scene in Scenes.ToArray())
                scene.Update(game, sceneTime);
            base.OnUpdate(game, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            _cleared.Clear();
            foreach (View view in Views.ToArray())
                if (view.Enabled)
                    view.Draw(device, gameTime, view.Target != null && _cleared.Add(view.Target));
            device.SetRenderTarget(null);
            foreach (Scene scene in Scenes.ToArray())
                scene.AfterFrame();
            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
