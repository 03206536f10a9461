/*
 * Runs a menu for picking the player's tactical grenade from a fixed list of five types. Input
 * moves a wrapping selection index, cancels, or confirms. Confirming stores the choice in the
 * player stats only if GrenadeUnlocked allows it; otherwise it plays an error and shows the
 * marketplace in trial mode or a locked dialog. Draw lists every grenade, colored by equipped,
 * unlocked or locked state, and shows the selected one's picture, description and, when locked,
 * its unlock text. Unlocking checks redeemed promo codes first and the local player rank last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.Drawing;
using DRARAVAN.Audio;
using DRARAVAN.Timers;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Input;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class TacticalGrenadeScreen : Screen
    {
        int selectedIndex = 0;
        AvatarLaserWars2Game _game = AvatarLaserWars2Game.Instance;
        /// <summary>
        /// The order here is the on-screen order and fixes the range of selectedIndex at 0 to 4.
        /// </summary>
        List<GrenadeTypes> grenades = new List<GrenadeTypes>();
        OneShotTimer waitScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(0.5f));
        OneShotTimer autoScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(0.1f));



        public TacticalGrenadeScreen()
            : base(true, true)
        {
            grenades.Add(GrenadeTypes.Flash);
            grenades.Add(GrenadeTypes.Concussion);
            grenades.Add(GrenadeTypes.Smoke);
            grenades.Add(GrenadeTypes.Spawn);
            grenades.Add(GrenadeTypes.ECM);
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            float moveDeadZone = 0.25f;

            // A stick counts only on the frame it crosses past the 0.25 dead zone, because the
            // previous state must still be inside it. Holding the stick therefore moves one step,
            // not one step per frame. Moving down from the last entry wraps to 0.
            if (controller.PressedDPad.Down || controller.PressedButtons.RightShoulder || (controller.CurrentState.ThumbSticks.Left.Y < -moveDeadZone && controller.LastState.ThumbSticks.Left.Y > -moveDeadZone) ||
                (controller.CurrentState.ThumbSticks.Right.Y < -moveDeadZone && controller.LastState.ThumbSticks.Right.Y > -moveDeadZone))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex++;
                if (selectedIndex >= grenades.Count)
                    selectedIndex = 0;
            }

            // This mirrors the down check: moving up from index 0 wraps to the last entry, 4. Both
            // checks run in the same frame, so pressing down and up together leaves the index
            // where it was.
            if (controller.PressedDPad.Up || controller.PressedButtons.LeftShoulder || (controller.CurrentState.ThumbSticks.Left.Y > moveDeadZone && controller.LastState.ThumbSticks.Left.Y < moveDeadZone) ||
                (controller.CurrentState.ThumbSticks.Right.Y > moveDeadZone && controller.LastState.ThumbSticks.Right.Y < moveDeadZone))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex--;
                if (selectedIndex < 0)
                    selectedIndex = grenades.Count - 1;
            }

            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                SoundManager.Instance.PlayInstance("Click");
                PopMe();
            }
            // Confirm is checked after cancel in the same frame, so pressing B and A together pops
            // the screen and still applies the selection.
            if (controller.PressedButtons.A || controller.PressedButtons.Start)
            {
                SelectMenuItem();
            }
            
            base.OnPlayerInput(controller, gameTime);
        }

        /// <summary>
        /// Perform user action on selected option
        /// </summary>
        public void SelectMenuItem()
        {
            // A locked item never changes the stored choice.
            if (GrenadeUnlocked(grenades[selectedIndex]))
            {
                _game.PlayerStats.TacticalGrenade = grenades[selectedIndex];
                SoundManager.Instance.PlayInstance("Click");
            }
            else
            {
                SoundManager.Instance.PlayInstance("MenuError");

                // Trial copies are sent to the marketplace instead of being shown how to unlock
                // the grenade.
                if (Guide.IsTrialMode)
                {
                    _game.ShowMarketPlace();
                }
                else
                {
                    _game.GameScreen.ShowUIDialog("Locked", "The " + Grenade.GrenadeName(grenades[selectedIndex]) + " Grenade Is Locked.\n" + 
                        Grenade.GrenadeUnlockString(grenades[selectedIndex]), true);
                }
            }
        }

        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {

            Sprite lockSprite = _game._uiSprites["Lock"];
            Rectangle titleSafe = device.Viewport.TitleSafeArea;
            // The title-safe area is split into thirds, and the title is centered on the middle
            // third at a fixed height of 130.
            Rectangle mainLeft = new Rectangle(titleSafe.Left, titleSafe.Top, titleSafe.Width / 3, titleSafe.Height);
            Rectangle mainCenter = new Rectangle(mainLeft.Right, titleSafe.Top, mainLeft.Width, titleSafe.Height);

            string title = "Select Tactical";

            Vector2 position = new Vector2(mainCenter.Center.X - _game._largeSpaceFont.MeasureString(title).X / 2f, 130);

            spriteBatch.Begin();
            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, title, position, ALW2Colors.MenuLightTurquoise, Color.Black, 1);


            // The list uses fixed pixel coordinates rather than the title-safe rectangle.
            position = new Vector2(500, 165);

            Color color;

            for (int i = 0; i < grenades.Count; i++)
            {
                // The equipped grenade is drawn orange even though it is also unlocked, because
                // that test comes first. A brighter shade of each color marks the selected row.
                if (_game.PlayerStats.TacticalGrenade == grenades[i])
                {
                    color =  selectedIndex == i ? ALW2Colors.MenuBurntOrange : ALW2Colors.MenuDarkBurntOrange;
                }
                else if (GrenadeUnlocked(grenades[i]))
                {
                    color = selectedIndex == i ? ALW2Colors.MenuLightTurquoise : ALW2Colors.MenuDarkTurquoise;
                }
                else
                {
                    color = selectedIndex == i ? Color.DarkGray : Color.DimGray;
                    // Locked rows get a lock icon placed 20 pixels left of the name and 5 pixels
                    // down.
                    spriteBatch.Draw(lockSprite, new Vector2(position.X - 20, position.Y + 5), Color.White);
                }

                if (selectedIndex == i)
                {
                    // A translucent gray bar is drawn behind the selected row, with a "<<" marker
                    // 5 pixels past the end of its name.
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(455, (int)position.Y + 2, 374, 25), new Color(0.3f, 0.3f, 0.3f, 0.3f));
                    spriteBatch.DrawString(_game._medFont, "<<", new Vector2(position.X + _game._medFont.MeasureString(Grenade.GrenadeName(grenades[i])).X + 5, position.Y), ALW2Colors.MenuBurntOrange);
                }


                DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, Grenade.GrenadeName(grenades[i]), position, color, Color.Black, 1);

                // Rows are spaced by each name's measured height rather than by a fixed step.
                position.Y += _game._medFont.MeasureString(Grenade.GrenadeName(grenades[i])).Y;
            }

            position = new Vector2(900, 105);
            // The picture is looked up by the enum's integer value, so Grenade.Sprites must be
            // ordered to match GrenadeTypes.
            spriteBatch.Draw(Grenade.Sprites[(int)grenades[selectedIndex]],
                new Rectangle((int)position.X + 60, (int)position.Y, 150, 150), Color.White);
            position.Y = 290;

            title = Grenade.GrenadeName(grenades[selectedIndex]);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, title, position, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            Vector2 size = _game._medFont.MeasureString(title);
            // A 2 pixel underline the width of the name is drawn 10 pixels up into the text's
            // measured height. The next step moves 10 pixels down to start the description.
            position.Y += size.Y - 10;
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)position.X, (int)position.Y, (int)size.X, 2),
                ALW2Colors.MenuLightTurquoise);
            position.Y += 10;

            title = GrenadeDefinition(grenades[selectedIndex]);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, title, position, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            if (!GrenadeUnlocked(grenades[selectedIndex]))
            {
                // This leaves 120 pixels for the description, which runs to two lines for some
                // types, before the unlock text.
                position.Y += 120;
                title = Grenade.GrenadeUnlockString(grenades[selectedIndex]);
                DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, title, position, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            }
            // The batch is closed before base.Draw receives the same SpriteBatch; XNA throws if
            // Begin is called again on a batch that has not ended.
            spriteBatch.End();
            base.Draw(device, spriteBatch, gameTime);
        }
        /// <summary>
        /// Check to see if the player still has the menu item unlocked.
        /// </summary>
        public bool GrenadeUnlocked(GrenadeTypes grenade)
        {
            // Either collector's edition code unlocks every grenade before any other check is
            // made.
            if (_game.FrontEnd.PromoCodes[(int)PromoCodeTypes.ALW2CollectorsEdition].Redeemed ||
                _game.FrontEnd.PromoCodes[(int)PromoCodeTypes.ALW2CollectorsEditionLimited].Redeemed)
                return true;

            // Each type can also be unlocked by one matching promo code. Without that code,
            // control falls through to the rank test.
            switch (grenade)
            {
                case GrenadeTypes.Concussion:
                    if (_game.FrontEnd.PromoCodes[(int)PromoCodeTypes.SpiritHoud].Redeemed)
                        return true;
                    break;
                case GrenadeTypes.Flash:
                    if (_game.FrontEnd.PromoCodes[(int)PromoCodeTypes.Spike].Redeemed)
                        return true;
                    break;
                case GrenadeTypes.ECM:
                    if (_game.FrontEnd.PromoCodes[(int)PromoCodeTypes.MJC].Redeemed)
                        return true;
                    break;
                case GrenadeTypes.Smoke:
                    if (_game.FrontEnd.PromoCodes[(int)PromoCodeTypes.Daryl84].Redeemed)
                        return true;
                    break;
                case GrenadeTypes.Spawn:
                    if (_game.FrontEnd.PromoCodes[(int)PromoCodeTypes.Slayer].Redeemed)
                        return true;
                    break;

            }

            // Otherwise the local rank must reach the grenade's entry in Grenade.UnlockRanks,
            // which is indexed by the enum value.
            return RankManager.LocalPlayerRank >= Grenade.UnlockRanks[(int)grenade];
        }

        /// <summary>
        /// Newlines split the longer descriptions over two lines in the detail panel. Types not
        /// listed get an empty string.
        /// </summary>
        public static string GrenadeDefinition(GrenadeTypes grenade)
        {
            switch (grenade)
            {
                case GrenadeTypes.Concussion:
                    return "Blur Player's Vision";
                case GrenadeTypes.ECM:
                    return "Disable Electronic \nDevices";
                case GrenadeTypes.Flash:
                    return "Flash Stun Players";
                case GrenadeTypes.Smoke:
                    return "Smoke The Players";
                case GrenadeTypes.Spawn:
                    return "Choose Your Next Spawn \nLocation";
                default:
                    return "";
            }
        }
    }


}
