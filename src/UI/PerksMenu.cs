/*
 * Runs a perk picker over a fixed list of fourteen perks. Controller input moves a selection that
 * wraps at both ends, A or Start tries to equip the selected perk, and B or Back closes the
 * screen. SelectMenuItem and Draw both ask PerkUnlocked, so the lock state shown and the lock
 * state enforced always agree. Equipping a different perk sets the local player's perk and raises
 * the summary screen's SendPerkMessage flag. A locked perk plays an error sound, then opens the
 * marketplace in trial mode or shows a locked dialog otherwise. Draw renders the list at fixed
 * pixel positions next to a detail pane for the selected perk.
 */
using System;
using System.Collections.Generic;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class PerksMenu : Screen
    {
        private AvatarLaserWars2Game _game;

        public SpriteFont Font;

        /// <summary>
        /// The order of this list is the on-screen order, and selectedIndex indexes into it.
        /// selectedIndex starts at 0, so the first perk added is selected when the screen opens.
        /// </summary>
        List<Perks> perks = new List<Perks>();

        int selectedIndex;

        public PerksMenu(AvatarLaserWars2Game game)
            : base(true, true)
        {
            _game = game;

            // The font reference is copied once at construction, so a later reassignment of
            // _medFont does not reach this menu.
            Font = _game._medFont;

            this.perks.Add(Perks.ClipSize);
            this.perks.Add(Perks.Stalker);
            this.perks.Add(Perks.SleightOfHand);
            this.perks.Add(Perks.QuickDraw);
            this.perks.Add(Perks.Marksman);
            this.perks.Add(Perks.Recon);
            this.perks.Add(Perks.ExtremeConditioning);
            this.perks.Add(Perks.Silencer);
            this.perks.Add(Perks.BlastShield);
            this.perks.Add(Perks.BlindEye);
            this.perks.Add(Perks.Ammo);
            this.perks.Add(Perks.Grenades);
            this.perks.Add(Perks.Hardline);
            this.perks.Add(Perks.SteadyAim);
        }

        protected override void OnPlayerInput(DRARAVAN.Input.GameController controller, GameTime gameTime)
        {
            // A stick only counts as a press on the frame it crosses the 0.25 threshold. For
            // example, last Y -0.1 and current Y -0.6 moves down once, but holding the stick at
            // -0.6 never repeats because the last state is already past the margin.
            float joyStickDeadMargin = .25f;
            if (controller.PressedDPad.Down || controller.PressedButtons.RightShoulder ||
                ((controller.CurrentState.ThumbSticks.Left.Y < -joyStickDeadMargin && controller.LastState.ThumbSticks.Left.Y > -joyStickDeadMargin) ||
                (controller.CurrentState.ThumbSticks.Right.Y < -joyStickDeadMargin && controller.LastState.ThumbSticks.Right.Y > -joyStickDeadMargin)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex++;

                // This wraps from the bottom to the top. With 14 perks, index 13 plus one becomes
                // 0.
                if (selectedIndex >= perks.Count)
                    selectedIndex = 0;
            }

            if (controller.PressedDPad.Up ||
                controller.PressedButtons.LeftShoulder ||
                ((controller.CurrentState.ThumbSticks.Left.Y > joyStickDeadMargin && controller.LastState.ThumbSticks.Left.Y < joyStickDeadMargin) ||
                (controller.CurrentState.ThumbSticks.Right.Y > joyStickDeadMargin && controller.LastState.ThumbSticks.Right.Y < joyStickDeadMargin)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex--;

                // This wraps from the top to the bottom. Index 0 minus one becomes perks.Count -
                // 1, which is 13.
                if (selectedIndex < 0)
                    selectedIndex = perks.Count - 1;
            }

            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                SoundManager.Instance.PlayInstance("Click");
                PopMe();
            }

            if (controller.PressedButtons.A || controller.PressedButtons.Start)
            {
                SelectMenuItem();
            }

            // The down, up, back and select checks are independent ifs, so more than one of them
            // can act in the same frame.
            base.OnPlayerInput(controller, gameTime);
        }

        /// <summary>
        /// Acts on the perk under selectedIndex. An unlocked perk is equipped and returns early. A
        /// locked perk falls through to the error sound and then to either the marketplace or the
        /// locked dialog.
        /// </summary>
        private void SelectMenuItem()
        {
            Perks perk = perks[selectedIndex];
            if (PerkUnlocked(perk))
            {
                // The perk message is flagged only when the perk actually changes. Re-selecting
                // the current perk just plays the click.
                if (_game.LocalPlayer.Perk != perk)
                {
                    _game.LocalPlayer.Perk = perk;
                    _game.GameScreen.SummaryScreen.SendPerkMessage = true;
                }
                SoundManager.Instance.PlayInstance("Click");
                return;
            }

            SoundManager.Instance.PlayInstance("MenuError");

            // In trial mode the marketplace replaces the locked dialog, and the method returns
            // before the dialog is shown.
            if (Guide.IsTrialMode)
            {
                _game.ShowMarketPlace();
                return;
            }

            _game.GameScreen.ShowUIDialog("Locked", "The " + PerksManager.PerkString(perk) + " Perk Is Locked.\n" + PerksManager.PerkUnlockString(perk), true);
        }

        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Sprite lockedSprite = _game._uiSprites["Lock"];

            Rectangle screenRect = device.Viewport.TitleSafeArea;
            // The panels split the title-safe area into thirds: menuPanel1 is the left third and
            // menuPanel2 the middle third. Only menuPanel2 is used, to centre the title. For a
            // 1152-pixel-wide safe area, each panel is 384 pixels wide.
            Rectangle menuPanel1 = new Rectangle(screenRect.Left, screenRect.Top, screenRect.Width / 3, screenRect.Height);
            Rectangle menuPanel2 = new Rectangle(menuPanel1.Right, screenRect.Top, menuPanel1.Width, screenRect.Height);

            // draw the menu title
            string title = "Select Perk";
            Vector2 titleSize = _game._largeSpaceFont.MeasureString(title);
            Vector2 menuItemPos = new Vector2(menuPanel2.Center.X - titleSize.X / 2, 130);

            spriteBatch.Begin();
            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, title,
                menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            // The list starts at a fixed (500, 165) regardless of the panel rectangles.
            menuItemPos = new Vector2(500, 165);
            for (int i = 0; i < perks.Count; i++)
            {
                Color color;
                // There are three looks for a row. The equipped perk is orange with a red ">"
                // marker, an unlocked perk is turquoise, and a locked perk is grey with a lock
                // icon. Each look has a brighter shade used when the row is selected.
                if (_game.LocalPlayer.Perk == perks[i])
                {
                    color = selectedIndex == i ? ALW2Colors.MenuBurntOrange : ALW2Colors.MenuDarkBurntOrange;
                    spriteBatch.DrawString(Font, ">", new Vector2(menuItemPos.X - 15, menuItemPos.Y), Color.Red);
                }
                else if (PerkUnlocked(perks[i]))
                {
                    color = selectedIndex == i ? ALW2Colors.MenuLightTurquoise : ALW2Colors.MenuDarkTurquoise;
                }
                else
                {
                    color = selectedIndex == i ? Color.DarkGray : Color.DimGray;
                    spriteBatch.Draw(lockedSprite, new Vector2(menuItemPos.X - 20, menuItemPos.Y + 4), Color.White);
                }

                title = PerksManager.PerkString(perks[i]);

                // The selected row gets a translucent bar at the fixed x 455, 374 pixels wide. A
                // "<<" is drawn 5 pixels past the end of the measured title.
                if (selectedIndex == i)
                {
                    // menu item highlight bar
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(455, (int)menuItemPos.Y + 2, 374, 25),
                        new Color(.3f, .3f, .3f, .3f));

                    spriteBatch.DrawString(Font, "<<", new Vector2(menuItemPos.X + Font.MeasureString(title).X + 5, menuItemPos.Y), ALW2Colors.MenuBurntOrange);
                }

                DrawingTools.DrawOutlinedText(spriteBatch, Font, title, menuItemPos, color, Color.Black, 1);

                // Each row moves down by the measured height of its own title text, so rows are
                // not at fixed spacing.
                menuItemPos.Y = menuItemPos.Y + Font.MeasureString(title).Y;
            }

            // draw the perk sprite
            Perks selected = perks[selectedIndex];
            menuItemPos = new Vector2(900, 105);
            // The perk enum value indexes PerksManager.Sprites, so that array must follow the
            // order of the Perks enum values.
            spriteBatch.Draw(PerksManager.Sprites[(int)selected],
                new Rectangle((int)menuItemPos.X + 60, (int)menuItemPos.Y, 150, 150), Color.White);

            // show perk info text
            menuItemPos.Y = 125 + 150 + 15;
            title = PerksManager.PerkString(selected);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, title,
                menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            Vector2 nameSize = _game._medFont.MeasureString(title);
            // The underline sits 10 pixels above the bottom of the measured name height and spans
            // the name's width. The definition text then starts 10 pixels below the underline.
            menuItemPos.Y = menuItemPos.Y + (nameSize.Y - 10);

            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)menuItemPos.X, (int)menuItemPos.Y, (int)nameSize.X, 2), ALW2Colors.MenuLightTurquoise);

            menuItemPos.Y = menuItemPos.Y + 10;
            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, PerksManager.PerkDefinitionString(selected),
                menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            if (!PerkUnlocked(selected))
            {
                // The unlock hint sits a fixed 120 pixels below the start of the definition,
                // whatever the definition's length.
                menuItemPos.Y = menuItemPos.Y + 120;
                DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, PerksManager.PerkUnlockString(selected),
                    menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            }

            spriteBatch.End();

            base.Draw(device, spriteBatch, gameTime);
        }

        /// <summary>
        /// A redeemed promo code at index 0 or 1 unlocks every perk. Otherwise a perk is unlocked
        /// when the local rank is at or above PerksManager.UnlockRanks at the perk's enum value.
        /// </summary>
        public bool PerkUnlocked(Perks perk)
        {
            if (_game.FrontEnd.PromoCodes[0].Redeemed || _game.FrontEnd.PromoCodes[1].Redeemed)
                return true;
            return RankManager.LocalPlayerRank >= PerksManager.UnlockRanks[(int)perk];
        }
    }
}
