// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Collision.BSPTree: only what the game calls.
namespace DRARAVAN.Drawing.Collision
{
    public class BSPTree : DRARAVAN.Drawing.Collision.CollisionMap
    {
    }
}
