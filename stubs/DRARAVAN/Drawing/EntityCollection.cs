// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.EntityCollection: only what the game calls.
using System.Collections.Generic;

namespace DRARAVAN.Drawing
{
    public class EntityCollection : List<DRARAVAN.Drawing.Entity>
    {
    }
}
