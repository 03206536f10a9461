// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Skeleton: only what the game calls.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    // The model's bones with their parent-relative transforms, which a playing clip animates.
    public class Skeleton
    {
        Dictionary<string, Bone> _byName = new Dictionary<string, Bone>();

        internal Skeleton(Model model)
        {
            Bones = model == null ? new Bone[0] : model.Bones.Select(b => new Bone(b)).ToArray();
            foreach (Bone bone in Bones)
                if (bone.Name != null)
                    _byName[bone.Name] = bone;
        }

        internal Bone[] Bones { get; }

        public Bone this[string name]
        {
            get
            {
                Bone bone;
                _byName.TryGetValue(name, out bone);
                return bone;
            }
        }
    }
}
