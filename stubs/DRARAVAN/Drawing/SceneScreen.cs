// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SceneScreen: only what the game calls.
using System;
using System.Collections.Generic;

namespace DRARAVAN.Drawing
{
    public class SceneScreen : DRARAVAN.Drawing.UI.Screen
    {
        public SceneScreen(bool acceptInput, bool drawBehind) : base(acceptInput, drawBehind) { throw new NotImplementedException(); }
        public List<Scene> Scenes { get; }
        public List<View> Views { get; }
        public float TimeFactor { get; set; }
    }
}
