// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.AvatarVerifyView: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Avatars;

namespace DRARAVAN.Drawing
{
    // Stand-in: the avatar renderer draws nothing, so there is nothing to verify or draw.
    public class AvatarVerifyView : DRARAVAN.Drawing.View
    {
        public AvatarVerifyView(GraphicsDevice device) : base(null)
        {
        }

        public void VerifyAvatar(Avatar avatar)
        {
        }

        internal override void Draw(GraphicsDevice device, GameTime gameTime, bool clear)
        {
        }
    }
}
