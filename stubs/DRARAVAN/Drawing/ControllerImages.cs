// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.ControllerImages: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DRARAVAN.Drawing
{
    public class ControllerImages
    {
        public static Texture2D B { get; }
        public static void Load(ContentManager content) { throw new NotImplementedException(); }
    }
}
