// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Lights.PointLight: only what the game calls.
namespace DRARAVAN.Drawing.Lights
{
    public class PointLight : DRARAVAN.Drawing.Lights.Light
    {
        public FallOffType FallOff { get; set; }
    }
}
