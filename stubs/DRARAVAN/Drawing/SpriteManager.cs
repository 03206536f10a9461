// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SpriteManager: only what the game calls.
using System.Collections.Generic;

namespace DRARAVAN.Drawing
{
    public class SpriteManager
    {
        internal Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

        public Sprite this[string name] { get { return Sprites[name]; } }
    }
}
