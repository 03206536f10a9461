/*
 * Supplies lighting hooks for avatars that belong to a Player, found through the avatar's Tag. The
 * scene comes from the player, and in FPS mode the player's world position is used and the light
 * direction is turned into the player's local space. Any other avatar, and the position and
 * direction of a player not in FPS mode, fall back to the base manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Avatars;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Collision;

namespace DRARAVAN.AvatarLaserWars2
{
    /// <summary>Light manager for Avatars in Avatar Laser Wars</summary>
    public class ALWAvatarLightManager : AvatarSceneLightingManager
    {
        BSPTree _collsion;

        public ALWAvatarLightManager(BSPTree collsion)
            : base()
        {
            // Both the directional and ambient colors start at 0.2 in each channel, which is 51 of
            // 255.
            LightColor = new Color(0.2f, 0.2f, 0.2f);
            AmbientLightColor = new Color(0.2f, 0.2f, 0.2f);

            _collsion = collsion;
        }

        protected override Scene GetScene(Avatar avatar)
        {
            if (avatar.Tag is Player)
            {
                Player player = (Player)avatar.Tag;
                return player.Scene;
            }

            return base.GetScene(avatar);
        }

        protected override Vector3 GetAvatarWorldPosition(Avatar avatar)
        {
            if (avatar.Tag is Player)
            {
                Player player = (Player)avatar.Tag;
                if (player.FPSMode)
                    return player.WorldPosition;
            }

            return base.GetAvatarWorldPosition(avatar);
        }

        protected override void SetAvatarLighting(Avatar avatar, Vector3 ambientLightColor, Vector3 LightColor, Vector3 LightDirection)
        {
            if (avatar.Tag is Player)
            {
                Player player = (Player)avatar.Tag;
                // TransformNormal ignores the translation part of WorldToLocal, so only its
                // rotation and scale reach the direction.
                if (player.FPSMode)
                    LightDirection = Vector3.TransformNormal(LightDirection, player.WorldToLocal);
            }
            
            base.SetAvatarLighting(avatar, ambientLightColor, LightColor, LightDirection);
        }
    }
}
