// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.FPSRig: only what the game calls.
using Microsoft.Xna.Framework;
using DRARAVAN.Input;

namespace DRARAVAN.Drawing
{
    // First-person rig: the rig turns about Y, its eye camera pitches; the sticks drive both and the physics velocity.
    public class FPSRig : DRARAVAN.Drawing.Entity
    {
        const float TurnSpeed = MathHelper.Pi, PitchSpeed = MathHelper.Pi * 0.75f, MaxPitch = MathHelper.PiOver2 * 0.95f, JumpSpeed = 5;

        float _pitch;

        public FPSRig()
        {
            FPSCamera = new PerspectiveCamera();
            FPSCamera.LocalPosition = new Vector3(0, 1.6f, 0);
            Children.Add(FPSCamera);
            RecoilRotation = Quaternion.Identity;
            GroundNormal = Vector3.Up;
            Speed = 5;
            ControlSensitivity = 1;
        }

        public PerspectiveCamera FPSCamera { get; }
        public BasicPhysics PlayerPhysics { get { return (BasicPhysics)Physics; } }

        public Angle TorsoPitch
        {
            get { return Angle.FromDegrees(MathHelper.ToDegrees(_pitch)); }
            set { _pitch = value.Radians; }
        }

        public float Speed { get; set; }
        public Quaternion RecoilRotation { get; set; }
        public bool InContact { get; set; }
        public Vector3 GroundNormal;
        public float ControlSensitivity { get; set; }
        protected virtual bool CanJump { get { return InContact; } }

        public virtual void ProcessInput(FPSControllerMapping input, GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 aim = input.Aiming * ControlSensitivity;
            LocalRotation = Quaternion.Normalize(LocalRotation * Quaternion.CreateFromAxisAngle(Vector3.Up, -aim.X * TurnSpeed * dt));
            _pitch = MathHelper.Clamp(_pitch + aim.Y * PitchSpeed * dt, -MaxPitch, MaxPitch);
            UpdateCamera();
            UpdateVelocity(input, gameTime);
            if (input.Jump.Pressed && CanJump)
            {
                Vector3 velocity = PlayerPhysics.LocalVelocity;
                velocity.Y = JumpSpeed;
                PlayerPhysics.LocalVelocity = velocity;
                InContact = false;
            }
        }

        protected virtual void UpdateVelocity(FPSControllerMapping input, GameTime gameTime)
        {
            PlayerPhysics.LocalVelocity = new Vector3(input.Movement.X * Speed, PlayerPhysics.LocalVelocity.Y, -input.Movement.Y * Speed);
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            UpdateCamera();
            base.OnUpdate(gameTime);
        }

        void UpdateCamera()
        {
            FPSCamera.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Right, _pitch) * RecoilRotation;
        }
    }
}
