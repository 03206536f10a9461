// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Lights.Light: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Lights
{
    // A light in the scene graph; Scene.Lights lists the visible ones each frame.
    public class Light : DRARAVAN.Drawing.Entity
    {
        public Color LightColor { get; set; }
        public float InnerRadius { get; set; }
        public float OuterRadius { get; set; }
    }
}
