// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.Avatar: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.Avatars
{
    public class Avatar : DRARAVAN.Drawing.ModelEntity
    {
        public Avatar(AvatarDescription description) : base((Model)null) { throw new NotImplementedException(); }
        public static AvatarDescription DefaultDescription { get; }
        public AvatarAnimationCollection Animations { get; }
        public PerspectiveCamera EyePointCamera { get; }
        public AvatarRenderer AvatarRenderer { get; }
        public AvatarSceneLightingManager LightingManager { get; set; }
        public ModelEntity ProxyModelEntity { get; set; }
        public AvatarExpression Expression { get; set; }
        public bool HideHead { get; set; }
        public bool IsInvisible { get; }
        public bool IsMale { get; }
        public float AvatarHeight { get; }
        public Entity GetAvatarPart(AvatarBone bone) { throw new NotImplementedException(); }
        public void SetDescription(AvatarDescription description) { throw new NotImplementedException(); }
    }
}
