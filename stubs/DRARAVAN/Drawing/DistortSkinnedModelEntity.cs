// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.DistortSkinnedModelEntity: only what the game calls.
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    // Stand-in: drawn as a plain model; the screen copy behind it is only kept.
    public class DistortSkinnedModelEntity : DRARAVAN.Drawing.ModelEntity, IScreenDistortion
    {
        public DistortSkinnedModelEntity(DRARAVANGame game, Model model, Texture2D screenBackground) : base(model)
        {
            ScreenBackground = screenBackground;
        }

        public bool Blur { get; set; }
        public Texture2D ScreenBackground { get; set; }
    }
}
