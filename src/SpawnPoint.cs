/*
 * Spawn location and facing taken from a transform matrix; any scale in the matrix is discarded.
 */
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2
{
    public class SpawnPoint
    {
        public Vector3 Position;
        public Quaternion Rotation;

        public SpawnPoint(Matrix transform)
        {
            Vector3 scale;
            transform.Decompose(out scale, out Rotation, out Position);
        }
    }
}
