// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Lights.QuickFlash: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Lights
{
    // A point light that fades out over its duration and then removes itself.
    public class QuickFlash : DRARAVAN.Drawing.Lights.PointLight
    {
        Color _color;
        TimeSpan _duration, _age;

        public QuickFlash(Color color, TimeSpan duration)
        {
            LightColor = _color = color;
            _duration = duration;
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            _age += gameTime.ElapsedGameTime;
            if (_age >= _duration)
                RemoveFromParent();
            else
                LightColor = _color * (1 - (float)(_age.TotalSeconds / _duration.TotalSeconds));
            base.OnUpdate(gameTime);
        }
    }
}
