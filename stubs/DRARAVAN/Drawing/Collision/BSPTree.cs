// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Collision.BSPTree: only what the game calls.
namespace DRARAVAN.Drawing.Collision
{
    // The arena's collision triangles; queries test the triangles whose bounds they reach (see CollisionMap).
    public class BSPTree : DRARAVAN.Drawing.Collision.CollisionMap
    {
    }
}
