// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.AvatarVerifyView: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Avatars;

namespace DRARAVAN.Drawing
{
    public class AvatarVerifyView : DRARAVAN.Drawing.View
    {
        public AvatarVerifyView(GraphicsDevice device) : base(null) { throw new NotImplementedException(); }
        public void VerifyAvatar(Avatar avatar) { throw new NotImplementedException(); }
    }
}
