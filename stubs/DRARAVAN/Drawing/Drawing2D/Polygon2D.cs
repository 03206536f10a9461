// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Drawing2D.Polygon2D: only what the game calls.
namespace DRARAVAN.Drawing.Drawing2D
{
    public class Polygon2D
    {

        public struct IntersectionData
        {
        }
    }
}
