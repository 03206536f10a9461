/*
 * Translates one GameController's state into named Trigger values each time ProcessInput runs,
 * filling each trigger's Pressed, Released and Held flags before handing the controller to the
 * base FPS mapping. The X, Y and B buttons, the shoulder buttons, the triggers, the stick clicks
 * and Back map straight across from the controller's edge and current states. The four D-pad
 * actions instead keep a private latch between calls, so a press that starts on a diagonal is held
 * back until the two perpendicular directions are let go. Released and Held for those four still
 * come straight from the raw D-pad.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DRARAVAN.Input;
namespace DRARAVAN.AvatarLaserWars2
{
    /// <summary>Maps controls for AvatarLaserWars2</summary>
    public class ALW2ControllerMapping : FPSControllerMapping
    {
        public Trigger Shoulder;
        public Trigger Shoot;
        public Trigger Reload;
        public Trigger LethalGrenade;
        public Trigger TacticalGrenade;
        public Trigger GrenadeLauncher;
        public Trigger SwitchGuns;
        public Trigger PlayersScreen;
        public Trigger Sprint;
        public Trigger Melee;
        public Trigger Debug;
        public Trigger UseKillStreak;
        public Trigger NextKillStreak;
        public Trigger SwitchCameras;
        /// <summary>
        /// Each latch belongs to the trigger of the same name; it is set from the controller's
        /// PressedDPad and kept across calls until the press is reported or its direction is
        /// released.
        /// </summary>
        private bool UseKillStreakPressed;
        private bool NextKillStreakPressed;
        private bool SwitchCamerasPressed;
        private bool GrenadeLauncherPressed;

        /// <summary>Prepare all of our mappings for input processing</summary>
        /// <param name="controller">Controller to get input from</param>
        public override void ProcessInput(GameController controller)
        {


            if (controller.PressedDPad.Right)
            {
                UseKillStreakPressed = true;
            }
            // Pressed fires only while the latch is set and both Up and Down are up, so a diagonal
            // press is deferred. Trace: Right and Up go down together, so Pressed is false and the
            // latch survives the clear below because Right is still down; on the next call Up is
            // up, so Pressed is true and then the latch clears.
            UseKillStreak.Pressed = UseKillStreakPressed && controller.CurrentState.DPad.Up == ButtonState.Released && controller.CurrentState.DPad.Down == ButtonState.Released;
            // Clearing runs after Pressed is computed, so a reported press is seen once. The latch
            // also drops when Right is released, so a diagonal press abandoned by letting go of
            // Right while Up or Down is still held never fires.
            if ((controller.CurrentState.DPad.Up == ButtonState.Released && controller.CurrentState.DPad.Down == ButtonState.Released) || controller.CurrentState.DPad.Right == ButtonState.Released)
            {
                UseKillStreakPressed = false;
            }
            // Released and Held skip the latch and read the raw D-pad, so Held is true during a
            // deferred diagonal press while Pressed is still false.
            UseKillStreak.Released = controller.ReleasedDPad.Right;
            UseKillStreak.Held = controller.CurrentState.DPad.Right == ButtonState.Pressed;
            if (controller.PressedDPad.Up)
            {
                NextKillStreakPressed = true;
            }
            // Same latch scheme as UseKillStreak, but the perpendicular directions checked are
            // Left and Right.
            NextKillStreak.Pressed = NextKillStreakPressed && controller.CurrentState.DPad.Right == ButtonState.Released && controller.CurrentState.DPad.Left == ButtonState.Released;
            if ((controller.CurrentState.DPad.Left == ButtonState.Released && controller.CurrentState.DPad.Right == ButtonState.Released) || controller.CurrentState.DPad.Up == ButtonState.Released)
            {
                NextKillStreakPressed = false;
            }
            NextKillStreak.Released = controller.ReleasedDPad.Up;
            NextKillStreak.Held = controller.CurrentState.DPad.Up == ButtonState.Pressed;
            if (controller.PressedDPad.Down)
            {
                SwitchCamerasPressed = true;
            }
            SwitchCameras.Pressed = SwitchCamerasPressed && controller.CurrentState.DPad.Right == ButtonState.Released && controller.CurrentState.DPad.Left == ButtonState.Released;
            if ((controller.CurrentState.DPad.Left == ButtonState.Released && controller.CurrentState.DPad.Right == ButtonState.Released) || controller.CurrentState.DPad.Down == ButtonState.Released)
            {
                SwitchCamerasPressed = false;
            }
            SwitchCameras.Released = controller.ReleasedDPad.Down;
            SwitchCameras.Held = controller.CurrentState.DPad.Down == ButtonState.Pressed;
            if (controller.PressedDPad.Left)
            {
                GrenadeLauncherPressed = true;
            }
            // Left, like Right, is blocked while Up or Down is held.
            GrenadeLauncher.Pressed = GrenadeLauncherPressed && controller.CurrentState.DPad.Up == ButtonState.Released && controller.CurrentState.DPad.Down == ButtonState.Released;
            if ((controller.CurrentState.DPad.Up == ButtonState.Released && controller.CurrentState.DPad.Down == ButtonState.Released) || controller.CurrentState.DPad.Left == ButtonState.Released)
            {
                GrenadeLauncherPressed = false;
            }
            GrenadeLauncher.Released = controller.ReleasedDPad.Left;
            GrenadeLauncher.Held = controller.CurrentState.DPad.Left == ButtonState.Pressed;
            // Plain buttons need no latch: Pressed and Released come from the controller's edge
            // sets and Held from IsButtonDown on the current state. The grenades use the shoulder
            // buttons, while Shoulder and Shoot read the triggers through Buttons.LeftTrigger and
            // Buttons.RightTrigger.
            LethalGrenade.Pressed = controller.PressedButtons.RightShoulder;
            LethalGrenade.Released = controller.ReleasedButtons.RightShoulder;
            LethalGrenade.Held = controller.CurrentState.IsButtonDown(Buttons.RightShoulder);
            TacticalGrenade.Pressed = controller.PressedButtons.LeftShoulder;
            TacticalGrenade.Released = controller.ReleasedButtons.LeftShoulder;
            TacticalGrenade.Held = controller.CurrentState.IsButtonDown(Buttons.LeftShoulder);
            SwitchGuns.Pressed = controller.PressedButtons.Y;
            SwitchGuns.Released = controller.ReleasedButtons.Y;
            SwitchGuns.Held = controller.CurrentState.IsButtonDown(Buttons.Y);
            Debug.Pressed = controller.PressedButtons.B;
            Debug.Released = controller.ReleasedButtons.B;
            Debug.Held = controller.CurrentState.IsButtonDown(Buttons.B);
            Shoulder.Pressed = controller.PressedButtons.LeftTrigger;
            Shoulder.Released = controller.ReleasedButtons.LeftTrigger;
            Shoulder.Held = controller.CurrentState.IsButtonDown(Buttons.LeftTrigger);
            Shoot.Pressed = controller.PressedButtons.RightTrigger;
            Shoot.Released = controller.ReleasedButtons.RightTrigger;
            Shoot.Held = controller.CurrentState.IsButtonDown(Buttons.RightTrigger);
            Reload.Pressed = controller.PressedButtons.X;
            Reload.Released = controller.ReleasedButtons.X;
            Reload.Held = controller.CurrentState.IsButtonDown(Buttons.X);
            PlayersScreen.Pressed = controller.PressedButtons.Back;
            PlayersScreen.Released = controller.ReleasedButtons.Back;
            PlayersScreen.Held = controller.CurrentState.IsButtonDown(Buttons.Back);
            Sprint.Pressed = controller.PressedButtons.LeftStick;
            Sprint.Released = controller.ReleasedButtons.LeftStick;
            Sprint.Held = controller.CurrentState.IsButtonDown(Buttons.LeftStick);
            Melee.Pressed = controller.PressedButtons.RightStick;
            Melee.Released = controller.ReleasedButtons.RightStick;
            Melee.Held = controller.CurrentState.IsButtonDown(Buttons.RightStick);
            // The base mapping runs last, after every trigger here is set for this call.
            base.ProcessInput(controller);
        }
    }
}
