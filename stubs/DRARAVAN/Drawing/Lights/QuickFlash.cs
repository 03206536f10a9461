// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Lights.QuickFlash: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Lights
{
    public class QuickFlash : DRARAVAN.Drawing.Lights.PointLight
    {
        public QuickFlash(Color color, TimeSpan duration) { throw new NotImplementedException(); }
    }
}
