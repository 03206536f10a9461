// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.AvatarSceneLightingManager: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing;

namespace DRARAVAN.Avatars
{
    public class AvatarSceneLightingManager
    {
        public AvatarSceneLightingManager() { throw new NotImplementedException(); }
        public Color LightColor { get; set; }
        public Color AmbientLightColor { get; set; }
        protected virtual Scene GetScene(Avatar avatar) { throw new NotImplementedException(); }
        protected virtual Vector3 GetAvatarWorldPosition(Avatar avatar) { throw new NotImplementedException(); }
        protected virtual void SetAvatarLighting(Avatar avatar, Vector3 ambientLightColor, Vector3 lightColor, Vector3 lightDirection) { throw new NotImplementedException(); }
    }
}
