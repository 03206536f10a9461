// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Physics: only what the game calls.
using System;

namespace DRARAVAN.Drawing
{
    public class Physics
    {
        protected readonly Entity _owner;

        public Physics(Entity owner)
        {
            _owner = owner;
        }

        // Called by the owning Entity once per update with the frame's elapsed time.
        public virtual void Move(TimeSpan dt)
        {
        }
    }
}
