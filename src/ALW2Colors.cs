/*
 * Fixed RGB colors shared by the menus, the killstreak bar and the HUD, held as static readonly
 * fields so every screen reads the same values; FrontEndScreen, for one, pulses its connecting
 * text from white toward MenuBlue.
 */
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework;

namespace DRARAVAN.AvatarLaserWars2
{
    static class ALW2Colors
    {
        public static readonly Color MenuLightTurquoise = new Color(0, 251, 255);
        public static readonly Color MenuDarkTurquoise = new Color(52, 109, 110);
        public static readonly Color MenuBurntOrange = new Color(255, 100, 0);
        public static readonly Color MenuDarkBurntOrange = new Color(130, 70, 0);
        public static readonly Color KillstreakBarDarkGray = new Color(56, 56, 56);
        public static readonly Color MenuLocalPlayerName = Color.White;

        public static readonly Color HUDBlueGray = new Color(128, 149, 164);
        public static readonly Color HUDDarkTeal = new Color(44, 90, 77);

        public static readonly Color MenuBlue = new Color(10, 109, 211);
    }
}
