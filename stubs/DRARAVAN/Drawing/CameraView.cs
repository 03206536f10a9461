// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.CameraView: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class CameraView : DRARAVAN.Drawing.View
    {
        FilterCallback<Entity> _filter;

        public CameraView(RenderTarget2D target, Camera camera) : this(target, camera, null)
        {
        }

        public CameraView(RenderTarget2D target, Camera camera, FilterCallback<Entity> filter) : base(target)
        {
            Camera = camera;
            _filter = filter;
        }

        public Camera Camera { get; set; }

        public static bool FilterDistortions(Entity e)
        {
            return !(e is IScreenDistortion);
        }

        // Draws the scene the camera is in.
        protected override void OnDraw(GraphicsDevice device, GameTime gameTime)
        {
            Scene scene = Camera == null ? null : Camera.Scene;
            if (scene != null)
                scene.Draw(device, gameTime, Camera.View, Camera.GetProjection(device), _filter);
        }
    }
}
