// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.HorizontalAlignmentTypes: only what the game calls.
namespace DRARAVAN.Drawing.UI
{
    public enum HorizontalAlignmentTypes
    {
        Left = 0,
        Center = 1,
    }
}
