// Replacement for the DRARAVAN engine's DRARAVAN.Input.FPSControllerMapping: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DRARAVAN.Input
{
    public class FPSControllerMapping
    {
        public bool InvertY { get; set; }
        public float Sensitivity { get; set; } = 1;
        public Vector2 Aiming { get; set; }
        public Vector2 Movement { get; private set; }
        public Trigger Jump;

        public virtual void ProcessInput(GameController controller)
        {
            Movement = controller.CurrentState.ThumbSticks.Left;
            Jump.Pressed = controller.PressedButtons.A;
            Jump.Released = controller.ReleasedButtons.A;
            Jump.Held = controller.CurrentState.Buttons.A == ButtonState.Pressed;
            Vector2 look = controller.CurrentState.ThumbSticks.Right * Sensitivity;
            Aiming = InvertY ? new Vector2(look.X, -look.Y) : look;
        }
    }
}
