// Replacement for the DRARAVAN engine's DRARAVAN.Input.GameController: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DRARAVAN.Input
{
    public class GameController
    {
        public GameController(PlayerIndex index) { throw new NotImplementedException(); }
        public GamePadState CurrentState { get; }
        public GamePadState LastState { get; }
        public ControllerButtons PressedButtons { get; }
        public ControllerButtons ReleasedButtons { get; }
        public ControllerDPad PressedDPad { get; }
        public ControllerDPad ReleasedDPad { get; }
    }
}
