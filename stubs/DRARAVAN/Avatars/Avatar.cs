// Replacement for the DRARAVAN engine's DRARAVAN.Avatars.Avatar: only what the game calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.Avatars
{
    // Avatar stand-in: a model-less entity facing -Z, with an eye camera, hand attachment points and animation channels.
    // Its AvatarRenderer draws nothing.
    public class Avatar : DRARAVAN.Drawing.ModelEntity
    {
        static AvatarDescription _defaultDescription;
        AvatarDescription _description;
        ModelEntity _proxy;
        Dictionary<AvatarBone, Entity> _parts = new Dictionary<AvatarBone, Entity>();

        public Avatar(AvatarDescription description) : base((Model)null)
        {
            _description = description;
            Animations = new AvatarAnimationCollection();
            AvatarRenderer = new AvatarRenderer();
            EyePointCamera = new PerspectiveCamera();
            EyePointCamera.LocalPosition = new Vector3(0, 1.6f, 0);
            Children.Add(EyePointCamera);
        }

        public static AvatarDescription DefaultDescription
        {
            get
            {
                if (_defaultDescription == null)
                    _defaultDescription = new AvatarDescription(new byte[0]);
                return _defaultDescription;
            }
        }

        public AvatarAnimationCollection Animations { get; }
        public PerspectiveCamera EyePointCamera { get; }
        public AvatarRenderer AvatarRenderer { get; }
        public AvatarSceneLightingManager LightingManager { get; set; }

        public ModelEntity ProxyModelEntity
        {
            get { return _proxy; }
            set
            {
                if (_proxy != null)
                    _proxy.RemoveFromParent();
                _proxy = value;
                if (_proxy != null)
                    Children.Add(_proxy);
            }
        }

        public AvatarExpression Expression { get; set; }
        public bool HideHead { get; set; }
        public bool IsInvisible { get { return _description == null; } }
        public bool IsMale { get { return true; } }
        public float AvatarHeight { get { return 1.7f; } }

        // The hands sit in front of the chest, below and beside the eye camera.
        public Entity GetAvatarPart(AvatarBone bone)
        {
            Entity part;
            if (!_parts.TryGetValue(bone, out part))
            {
                part = new Entity();
                part.LocalPosition = new Vector3(bone == AvatarBone.HandLeft ? -0.15f : 0.15f, 1.45f, -0.4f);
                Children.Add(part);
                _parts[bone] = part;
            }
            return part;
        }

        public void SetDescription(AvatarDescription description)
        {
            _description = description;
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            Animations.Update(gameTime.ElapsedGameTime);
            if (LightingManager != null)
                LightingManager.LightAvatar(this);
            base.OnUpdate(gameTime);
        }
    }
}
