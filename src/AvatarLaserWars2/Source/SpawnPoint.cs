using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2
{
    public class SpawnPoint
    {
        public SpawnPoint(Matrix transform) { throw new NotImplementedException(); }
        public Vector3 Position { get; }
        public Quaternion Rotation { get; }
    }
}
