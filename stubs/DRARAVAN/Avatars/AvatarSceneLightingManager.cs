// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.AvatarSceneLightingManager: only what the game calls.
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Lights;

namespace DRARAVAN.Avatars
{
    // Lights an avatar from the scene light that reaches it most strongly, on top of the ambient colour.
    public class AvatarSceneLightingManager
    {
        public AvatarSceneLightingManager()
        {
            LightColor = Color.White;
            AmbientLightColor = Color.Gray;
        }

        public Color LightColor { get; set; }
        public Color AmbientLightColor { get; set; }

        protected virtual Scene GetScene(Avatar avatar)
        {
            return avatar.Scene;
        }

        protected virtual Vector3 GetAvatarWorldPosition(Avatar avatar)
        {
            return avatar.WorldPosition;
        }

        protected virtual void SetAvatarLighting(Avatar avatar, Vector3 ambientLightColor, Vector3 lightColor, Vector3 lightDirection)
        {
            // The AvatarRenderer stand-in draws nothing, so there is nothing to pass the lighting to.
        }

        internal void LightAvatar(Avatar avatar)
        {
            Scene scene = GetScene(avatar);
            Vector3 position = GetAvatarWorldPosition(avatar);
            Vector3 light = LightColor.ToVector3(), direction = Vector3.Down;
            float best = 0;
            if (scene != null)
                foreach (Light l in scene.Lights)
                {
                    Vector3 offset = position - l.WorldPosition;
                    float strength = 1 - MathHelper.Clamp((offset.Length() - l.InnerRadius) / (l.OuterRadius - l.InnerRadius), 0, 1);
                    if (strength > best && offset != Vector3.Zero)
                    {
                        best = strength;
                        light = LightColor.ToVector3() + l.LightColor.ToVector3() * strength;
                        direction = Vector3.Normalize(offset);
                    }
                }
            SetAvatarLighting(avatar, AmbientLightColor.ToVector3(), light, direction);
        }
    }
}
