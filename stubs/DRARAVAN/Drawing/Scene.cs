// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Scene: only what the game calls.
using System.Collections.Generic;
using DRARAVAN.Drawing.Lights;

namespace DRARAVAN.Drawing
{
    public class Scene : DRARAVAN.Drawing.Entity
    {
        public List<Light> Lights { get; }
    }
}
