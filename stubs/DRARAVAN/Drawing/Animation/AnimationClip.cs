// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Animation.AnimationClip: only what the game calls.
namespace DRARAVAN.Drawing.Animation
{
    public class AnimationClip
    {
    }
}
