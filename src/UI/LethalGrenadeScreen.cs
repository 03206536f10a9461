/*
 * Runs a menu screen for picking the player's lethal grenade from a fixed list. Input moves a
 * wrapping selection and confirms or dismisses. Confirming equips the grenade only if
 * GrenadeUnlocked allows it; otherwise it offers the marketplace in trial mode or shows a locked
 * dialog. Draw renders the list with equipped, unlocked and locked colouring, and a detail panel
 * for the selected grenade. GrenadeUnlocked combines redeemed promo codes with the local rank from
 * RankManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using DRARAVAN.Timers;
using DRARAVAN.IO.Storage;

using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.UI;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class LethalGrenadeScreen : Screen
    {
        AvatarLaserWars2Game _game = AvatarLaserWars2Game.Instance;
        /// <summary>
        /// The order of this list sets the on-screen order and the meaning of selectedIndex.
        /// </summary>
        List<Weapons.Grenades.GrenadeTypes> grenades = new List<Weapons.Grenades.GrenadeTypes>();

        OneShotTimer waitScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(.5));
        OneShotTimer autoScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(.1));

        /// <summary>
        /// This is an index into grenades and always stays within 0 to Count - 1, because both
        /// scroll directions wrap.
        /// </summary>
        int selectedIndex = 0;

        #region Constructor
        public LethalGrenadeScreen()
            : base(true, true)
        {
            grenades.Add(Weapons.Grenades.GrenadeTypes.Normal);
            grenades.Add(Weapons.Grenades.GrenadeTypes.Sticky);
            grenades.Add(Weapons.Grenades.GrenadeTypes.ZeroGrav);
        }
        #endregion

        #region OnPlayerInput
        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            // Stick movement counts only on the frame the stick crosses past 0.25 from inside it.
            // Holding the stick therefore scrolls once rather than every frame.
            float stickyValue = .25f;

            // Moving down goes past the last entry and wraps to 0. With three grenades, index 2
            // becomes 0.
            if ((controller.PressedDPad.Down) ||
                    controller.PressedButtons.RightShoulder ||
                    ((controller.CurrentState.ThumbSticks.Left.Y < -stickyValue) && (controller.LastState.ThumbSticks.Left.Y > -stickyValue)) ||
                    ((controller.CurrentState.ThumbSticks.Right.Y < -stickyValue) && (controller.LastState.ThumbSticks.Right.Y > -stickyValue)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex++;

                if (selectedIndex >= grenades.Count)
                    selectedIndex = 0;
            }


            // Moving up wraps from 0 to the last index, which is 2 for three grenades. Both the
            // down and up checks run on the same frame, so opposite inputs can cancel out.
            if ((controller.PressedDPad.Up) ||
                    controller.PressedButtons.LeftShoulder ||
                    ((controller.CurrentState.ThumbSticks.Left.Y > stickyValue) && (controller.LastState.ThumbSticks.Left.Y < stickyValue)) ||
                    ((controller.CurrentState.ThumbSticks.Right.Y > stickyValue) && (controller.LastState.ThumbSticks.Right.Y < stickyValue)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex--;

                if (selectedIndex < 0)
                    selectedIndex = grenades.Count - 1;
            }

            // Back dismisses the screen, but input handling continues below, and
            // base.OnPlayerInput still runs on that same frame.
            if ((controller.PressedButtons.B) || (controller.PressedButtons.Back))
            {
                SoundManager.Instance.PlayInstance("Click");
                PopMe();
            }

            if ((controller.PressedButtons.A) || (controller.PressedButtons.Start))
            {
                this.SelectMenuItem();
            }

            base.OnPlayerInput(controller, gameTime);
        }
        #endregion

        #region SelectMenuItem
        /// <summary>
        /// Only an unlocked grenade is written to PlayerStats.LethalGrenade. A locked choice leaves
        /// the equipped grenade unchanged.
        /// </summary>
        public void SelectMenuItem()
        {
            if (GrenadeUnlocked(this.grenades[this.selectedIndex]))
            {
                this._game.PlayerStats.LethalGrenade = this.grenades[this.selectedIndex];
                SoundManager.Instance.PlayInstance("Click");
                return;
            }
            SoundManager.Instance.PlayInstance("MenuError");

            // In trial mode, a locked pick opens the marketplace instead of the locked dialog.
            if (Guide.IsTrialMode)
            {
                this._game.ShowMarketPlace();
                return;
            }

            // The dialog text is built from the grenade's display name and its unlock requirement.
            _game.GameScreen.ShowUIDialog("Locked", "The " + Weapons.Grenades.Grenade.GrenadeName(this.grenades[this.selectedIndex]) + " Grenade Is Locked.\n" + Weapons.Grenades.Grenade.GrenadeUnlockString(this.grenades[this.selectedIndex]), true);
        }
        #endregion

        #region Draw
        /// <summary>
        /// The title is centred over the middle third of the title-safe area. The list and the
        /// detail panel use fixed pixel positions.
        /// </summary>
        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            
            Sprite lockSprite = _game._uiSprites["Lock"];

            Rectangle titleSafeArea = device.Viewport.TitleSafeArea;

            // The title-safe width is split into thirds. SectionTwo starts where SectionOne ends
            // and has the same width.
            Rectangle SectionOne = new Rectangle(titleSafeArea.Left, titleSafeArea.Top,
                (titleSafeArea.Width/3), titleSafeArea.Height);

            Rectangle SectionTwo = new Rectangle(SectionOne.Right, titleSafeArea.Top,
                SectionOne.Width, titleSafeArea.Height);

            string text = "Select Grenade";

            // Subtracting half the measured text width centres the title on SectionTwo's midpoint
            // at y = 130.
            Vector2 pos = new Vector2(SectionTwo.Center.X - _game._largeSpaceFont.MeasureString(text).X / 2, 130);

               

            spriteBatch.Begin();

            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, text, pos,
                                ALW2Colors.MenuLightTurquoise, Color.Black, 1);


            pos = new Vector2(500, 165);

            Color color;
            // The equipped grenade takes the orange pair of colours, other unlocked ones
            // turquoise, and locked ones grey with a lock icon 20 pixels to the left. The selected
            // row uses the brighter colour of each pair.
            for (int i = 0; i < this.grenades.Count; i++)
            {
                if (this._game.PlayerStats.LethalGrenade == this.grenades[i])
                {
                    color = (this.selectedIndex == i ? ALW2Colors.MenuBurntOrange : ALW2Colors.MenuDarkBurntOrange);
                }
                else if (GrenadeUnlocked(this.grenades[i]))
                {
                    color = (this.selectedIndex == i ? ALW2Colors.MenuLightTurquoise : ALW2Colors.MenuDarkTurquoise);
                }
                else
                {
                    color = (this.selectedIndex == i ? Color.DarkGray : Color.DimGray);
                    // The highlight is a translucent box 374 by 25 pixels at x = 455. The "<<"
                    // marker is placed 5 pixels past the measured end of the grenade name.
                    spriteBatch.Draw(lockSprite,
                                     new Vector2(pos.X - 20, pos.Y + 5),
                                     Color.White);
                }

                //Highlight box on selection
                if (this.selectedIndex == i)
                {
                    //Highlight box
                    spriteBatch.Draw(_game.DummyTexture, 
                        new Rectangle(455,
                        (int)pos.Y + 2,
                        374, 25), 
                        new Color(.3f, .3f, .3f, .3f));
                    //Arrows
                    spriteBatch.DrawString(this._game._medFont, "<<",
                                     new Vector2(pos.X + this._game._medFont.MeasureString(Weapons.Grenades.Grenade.GrenadeName(this.grenades[i])).X + 5, pos.Y),
                                     ALW2Colors.MenuBurntOrange);
                }

                DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, Weapons.Grenades.Grenade.GrenadeName(this.grenades[i]), pos,
                              color, Color.Black, 1);

                // Each row moves down by the measured height of its own name, so row spacing
                // follows the font.
                pos.Y += _game._medFont.MeasureString(Weapons.Grenades.Grenade.GrenadeName(this.grenades[i])).Y;
            }

            pos = new Vector2(900, 105);
            // The grenade sprite is indexed by the enum value, so Grenade.Sprites must be ordered
            // by GrenadeTypes.
            spriteBatch.Draw(Weapons.Grenades.Grenade.Sprites[(int)this.grenades[this.selectedIndex]],
                new Rectangle((int)pos.X + 60, (int)pos.Y, 150, 150), Color.White);

            pos.Y = 290;

            text = Weapons.Grenades.Grenade.GrenadeName(this.grenades[this.selectedIndex]);

            DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, text, pos,
                              ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            Vector2 size = _game._medFont.MeasureString(text);

            // The underline sits 10 pixels above the bottom of the name text, is 2 pixels thick
            // and matches the text width. The definition starts 10 pixels below the underline.
            pos.Y += (size.Y - 10);
            spriteBatch.Draw(_game.DummyTexture,
                new Rectangle((int)pos.X,(int)pos.Y, (int)size.X, 2),
                ALW2Colors.MenuLightTurquoise);

            pos.Y += 10;
            text = GrenadeDefinition(this.grenades[this.selectedIndex]);


            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, text, pos,
                              ALW2Colors.MenuLightTurquoise, Color.Black, 1);


            // The unlock requirement is drawn 120 pixels below the definition, and only when the
            // selected grenade is still locked.
            if (!GrenadeUnlocked(this.grenades[this.selectedIndex]))
            {
                pos.Y += 120;
                text = Weapons.Grenades.Grenade.GrenadeUnlockString(this.grenades[this.selectedIndex]);

                DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, text, pos,
                                  ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            }

            spriteBatch.End();

            base.Draw(device, spriteBatch, gameTime);
        }
        #endregion

        #region GrenadeUnlocked
        /// <summary>
        /// Promo codes are checked before rank, so a redeemed code unlocks a grenade whatever the
        /// player's rank.
        /// </summary>
        public bool GrenadeUnlocked(Weapons.Grenades.GrenadeTypes grenade)
        {
            // Redeeming the entry at index 0 or index 4 unlocks every grenade. Index 9 unlocks
            // only Sticky, and index 10 unlocks only ZeroGrav.
            if (_game.FrontEnd.PromoCodes[0].Redeemed ||
                _game.FrontEnd.PromoCodes[4].Redeemed)
            {
                return true;
            }
            switch (grenade)
            {
                case Weapons.Grenades.GrenadeTypes.Sticky:
                    if (_game.FrontEnd.PromoCodes[9].Redeemed)
                    {
                        return true;
                    }
                    break;
                case Weapons.Grenades.GrenadeTypes.ZeroGrav:
                    if (_game.FrontEnd.PromoCodes[10].Redeemed)
                    {
                        return true;
                    }
                    break;
            }
            // Ranks are compared by enum order, and Grenade.UnlockRanks is indexed by the
            // GrenadeTypes value. A Normal grenade has no promo case, so it is decided here alone.
            return (RankManager.LocalPlayerRank >= Weapons.Grenades.Grenade.UnlockRanks[(int)grenade]);
        }
        #endregion

        #region GrenadeDefinition
        /// <summary>
        /// Any grenade type without a case returns an empty string, which draws nothing in the
        /// detail panel.
        /// </summary>
        public static string GrenadeDefinition(Weapons.Grenades.GrenadeTypes grenade)
        {
            switch (grenade)
            {
                case Weapons.Grenades.GrenadeTypes.Normal:
                    return "Bounces off Walls";

                case Weapons.Grenades.GrenadeTypes.Sticky:
                    return "Sticks To Walls";

                case Weapons.Grenades.GrenadeTypes.ZeroGrav:
                    return "Gravity Has No Effect";

                default:
                    return "";
            }
        }
        #endregion
    }
}
