// Content reader for the engine's BSPTree (.xnb: int triangle count, then three Vector3 corners per triangle).
using Microsoft.Xna.Framework.Content;

namespace DRARAVAN.Drawing.Collision
{
    internal class BSPTreeReader : ContentTypeReader<BSPTree>
    {
        protected override BSPTree Read(ContentReader input, BSPTree existingInstance)
        {
            BSPTree tree = new BSPTree();
            int count = input.ReadInt32();
            for (int i = 0; i < count; i++)
                tree.Triangles.Add(new Triangle3D(input.ReadVector3(), input.ReadVector3(), input.ReadVector3()));
            return tree;
        }
    }
}
