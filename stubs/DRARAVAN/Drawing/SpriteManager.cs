// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SpriteManager: only what the game calls.
using System;

namespace DRARAVAN.Drawing
{
    public class SpriteManager
    {
        public Sprite this[string name] { get { throw new NotImplementedException(); } }
    }
}
