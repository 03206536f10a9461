// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Bone: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class Bone
    {
        internal Bone(ModelBone bone)
        {
            Name = bone.Name;
            Transform = bone.Transform;
            ParentIndex = bone.Parent == null ? -1 : bone.Parent.Index;
        }

        internal string Name { get; }
        internal int ParentIndex { get; }
        public Matrix Transform { get; internal set; }
    }
}
