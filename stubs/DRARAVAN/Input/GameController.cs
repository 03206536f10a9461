// Replacement for the DRARAVAN engine's DRARAVAN.Input.GameController: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DRARAVAN.Input
{
    public class GameController
    {
        static readonly Keys[] _keys = { Keys.Space, Keys.Back, Keys.R, Keys.Q, Keys.Enter, Keys.Tab, Keys.E, Keys.G, Keys.V, Keys.F, Keys.LeftShift, Keys.C, Keys.I, Keys.J, Keys.K, Keys.L };
        static readonly Buttons[] _buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger, Buttons.LeftStick, Buttons.RightStick, Buttons.DPadUp, Buttons.DPadLeft, Buttons.DPadDown, Buttons.DPadRight };

        PlayerIndex _index;

        public GameController(PlayerIndex index)
        {
            _index = index;
        }

        public GamePadState CurrentState { get; private set; }
        public GamePadState LastState { get; private set; }
        public ControllerButtons PressedButtons { get { return ButtonEdges(CurrentState, LastState); } }
        public ControllerButtons ReleasedButtons { get { return ButtonEdges(LastState, CurrentState); } }
        public ControllerDPad PressedDPad { get { return DPadEdges(CurrentState, LastState); } }
        public ControllerDPad ReleasedDPad { get { return DPadEdges(LastState, CurrentState); } }

        internal int MenuMove
        {
            get
            {
                float now = CurrentState.ThumbSticks.Left.Y, last = LastState.ThumbSticks.Left.Y;
                if (PressedDPad.Up || (now > .5f && last <= .5f))
                    return -1;
                return PressedDPad.Down || (now < -.5f && last >= -.5f) ? 1 : 0;
            }
        }

        internal void Update()
        {
            LastState = CurrentState;
            CurrentState = GamePad.GetState(_index);
            if (!CurrentState.IsConnected && _index == PlayerIndex.One)
                CurrentState = FromKeyboard(Keyboard.GetState());
        }

        static GamePadState FromKeyboard(KeyboardState k)
        {
            Buttons down = 0;
            for (int i = 0; i < _keys.Length; i++)
                if (k.IsKeyDown(_keys[i]))
                    down |= _buttons[i];
            return new GamePadState(Stick(k, Keys.A, Keys.D, Keys.S, Keys.W), Stick(k, Keys.Left, Keys.Right, Keys.Down, Keys.Up),
                k.IsKeyDown(Keys.V) ? 1 : 0, k.IsKeyDown(Keys.F) ? 1 : 0, down);
        }

        static Vector2 Stick(KeyboardState k, Keys left, Keys right, Keys down, Keys up)
        {
            return new Vector2((k.IsKeyDown(right) ? 1 : 0) - (k.IsKeyDown(left) ? 1 : 0), (k.IsKeyDown(up) ? 1 : 0) - (k.IsKeyDown(down) ? 1 : 0));
        }

        static ControllerButtons ButtonEdges(GamePadState now, GamePadState before)
        {
            ControllerButtons b;
            b.A = Edge(now, before, Buttons.A);
            b.B = Edge(now, before, Buttons.B);
            b.X = Edge(now, before, Buttons.X);
            b.Y = Edge(now, before, Buttons.Y);
            b.Back = Edge(now, before, Buttons.Back);
            b.Start = Edge(now, before, Buttons.Start);
            b.LeftShoulder = Edge(now, before, Buttons.LeftShoulder);
            b.RightShoulder = Edge(now, before, Buttons.RightShoulder);
            b.LeftTrigger = Edge(now, before, Buttons.LeftTrigger);
            b.RightTrigger = Edge(now, before, Buttons.RightTrigger);
            b.LeftStick = Edge(now, before, Buttons.LeftStick);
            b.RightStick = Edge(now, before, Buttons.RightStick);
            return b;
        }

        static ControllerDPad DPadEdges(GamePadState now, GamePadState before)
        {
            ControllerDPad d;
            d.Up = Edge(now, before, Buttons.DPadUp);
            d.Down = Edge(now, before, Buttons.DPadDown);
            d.Left = Edge(now, before, Buttons.DPadLeft);
            d.Right = Edge(now, before, Buttons.DPadRight);
            return d;
        }

        static bool Edge(GamePadState now, GamePadState before, Buttons button)
        {
            return now.IsButtonDown(button) && !before.IsButtonDown(button);
        }
    }
}
