// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.LookAtCamera: only what the game calls.
namespace DRARAVAN.Drawing
{
    public class LookAtCamera : DRARAVAN.Drawing.PerspectiveCamera
    {
        public Entity LookAtEntity { get; set; }
    }
}
