// Replacement for the DRARAVAN engine's DRARAVAN.Input.FPSControllerMapping: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Input
{
    public class FPSControllerMapping
    {
        public bool InvertY { get; set; }
        public float Sensitivity { get; set; }
        public Vector2 Aiming { get; set; }
        public Vector2 Movement { get; }
        public Trigger Jump;
        public virtual void ProcessInput(GameController controller) { throw new NotImplementedException(); }
    }
}
