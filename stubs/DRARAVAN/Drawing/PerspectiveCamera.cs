// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.PerspectiveCamera: only what the game calls.
namespace DRARAVAN.Drawing
{
    public class PerspectiveCamera : DRARAVAN.Drawing.Camera
    {
        public Angle FieldOfView { get; set; }
    }
}
