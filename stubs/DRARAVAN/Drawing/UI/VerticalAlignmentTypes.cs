// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.VerticalAlignmentTypes: only what the game calls.
namespace DRARAVAN.Drawing.UI
{
    public enum VerticalAlignmentTypes
    {
        Top = 0,
    }
}
