/*
 * A screen that holds only a reference to the game and passes false for both base constructor
 * flags.
 */
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class MenuBackdropScreen : Screen
    {
        AvatarLaserWars2Game _game;

        public MenuBackdropScreen(AvatarLaserWars2Game game)
            : base(false, false)
        {
            this._game = game;
        }
    }
}
