// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.LookAtCamera: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public class LookAtCamera : DRARAVAN.Drawing.PerspectiveCamera
    {
        public Entity LookAtEntity { get; set; }

        public override Matrix View
        {
            get { return LookAtEntity == null ? base.View : GetView(WorldPosition, LookAtEntity.WorldPosition); }
        }

        protected virtual Matrix GetView(Vector3 eye, Vector3 target)
        {
            return Matrix.CreateLookAt(eye, target, Vector3.Up);
        }
    }
}
