/*
 * Menu screen where the player picks up to three killstreaks for the HUD's killstreak manager.
 * Stick, D-pad and shoulder input move a wrapping selection through a fixed list, and A or Start
 * toggles the highlighted item: a chosen item is removed, otherwise it is added only if it is
 * unlocked by rank or promo code, not excluded by a chosen item from its group, and the three-slot
 * limit is not reached. Draw recomputes every row's colour, marker and level label from the
 * manager's current choices each frame, so the menu keeps no copy of the selection.
 */
using System;
using System.Collections.Generic;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class KillStreaksMenu : Screen
    {
        private AvatarLaserWars2Game _game;

        public String SelectSound;
        public String ClickSound;

        public SpriteFont Font;

        /// <summary>
        /// Order here is the on-screen order; selectedIndex indexes this list, while Draw and
        /// KillStreakUnlocked index sprites and unlock ranks by each item's enum value instead.
        /// </summary>
        List<KillStreaks> killstreaks = new List<KillStreaks>();

        /// <summary>
        /// Stays within 0..killstreaks.Count-1 because both move paths wrap around.
        /// </summary>
        int selectedIndex;

        public KillStreaksMenu(AvatarLaserWars2Game game)
            : base(true, true)
        {
            _game = game;

            SelectSound = "Click";
            ClickSound = "Click";

            Font = _game._medFont;

            // The entries are grouped as in KillStreakAvailable: three mutually exclusive picks,
            // then two groups of four, then AdvancedUAV and MicroGrav, which exclude nothing.
            this.killstreaks.Add(KillStreaks.RunFaster);
            this.killstreaks.Add(KillStreaks.UAV);
            this.killstreaks.Add(KillStreaks.Ammo);
            this.killstreaks.Add(KillStreaks.Armor);
            this.killstreaks.Add(KillStreaks.Teleport);
            this.killstreaks.Add(KillStreaks.OpticCamo);

            this.killstreaks.Add(KillStreaks.TeamAmmo);

            this.killstreaks.Add(KillStreaks.Shield);
            this.killstreaks.Add(KillStreaks.CounterUAV);
            this.killstreaks.Add(KillStreaks.ReflectShots);
            this.killstreaks.Add(KillStreaks.TeamArmor);

            this.killstreaks.Add(KillStreaks.AdvancedUAV);
            this.killstreaks.Add(KillStreaks.MicroGrav);
        }

        protected override void OnPlayerInput(DRARAVAN.Input.GameController controller, Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Each stick only moves the selection on the frame it crosses 0.25 from the centre
            // side, so holding a stick steps once instead of scrolling every frame.
            float joyStickDeadMargin = .25f;
            // Down moves to the next item; with 13 entries, index 12 wraps to 0.
            if (controller.PressedDPad.Down || controller.PressedButtons.RightShoulder ||
                ((controller.CurrentState.ThumbSticks.Left.Y < -joyStickDeadMargin && controller.LastState.ThumbSticks.Left.Y > -joyStickDeadMargin) ||
                (controller.CurrentState.ThumbSticks.Right.Y < -joyStickDeadMargin && controller.LastState.ThumbSticks.Right.Y > -joyStickDeadMargin)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex++;

                if (selectedIndex >= killstreaks.Count)
                    selectedIndex = 0;
            }

            // Up mirrors down, with index 0 wrapping to the last entry; because down and up are
            // separate checks, both firing in one frame leave the index where it started.
            if (controller.PressedDPad.Up || 
                controller.PressedButtons.LeftShoulder ||
                ((controller.CurrentState.ThumbSticks.Left.Y > joyStickDeadMargin && controller.LastState.ThumbSticks.Left.Y < joyStickDeadMargin) ||
                (controller.CurrentState.ThumbSticks.Right.Y > joyStickDeadMargin && controller.LastState.ThumbSticks.Right.Y < joyStickDeadMargin)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex--;

                if (selectedIndex < 0)
                    selectedIndex = killstreaks.Count - 1;
            }

            // B or Back closes this screen with PopMe.
            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                SoundManager.Instance.PlayInstance("Click");
                PopMe();
            }

            if (controller.PressedButtons.A || controller.PressedButtons.Start)
            {
                SelectMenuItem();
            }

            base.OnPlayerInput(controller, gameTime);
        }

        /// <summary>
        /// Toggles the highlighted killstreak against the manager's chosen set, or gives feedback
        /// on why it cannot be added.
        /// </summary>
        private void SelectMenuItem()
        {
            // Removal is tried first and a true result skips adding, which makes A a toggle for
            // items the manager can remove.
            if (RemoveKillStreak(killstreaks[selectedIndex]))
            {
                SoundManager.Instance.PlayInstance(ClickSound);
            }
            else if (KillStreakUnlocked(killstreaks[selectedIndex]) && KillStreakAvailable(killstreaks[selectedIndex]) && CanAddKillstreaks)
            {
                // Adding needs all three checks above: unlocked, no chosen item from the same
                // group, and fewer than three chosen.
                AddKillStreak(killstreaks[selectedIndex]);
                SoundManager.Instance.PlayInstance(ClickSound);
            }
            else
            {
                // The error sound covers every refusal, including a full set of three or a group
                // conflict; only the locked case gets more feedback below.
                SoundManager.Instance.PlayInstance("MenuError");

                // fue to locked status, give a dialog that a promo might unlock
                if (!KillStreakUnlocked(killstreaks[selectedIndex]))
                {
                    // Trial mode sends the player to the marketplace instead of showing the locked
                    // dialog.
                    if (Guide.IsTrialMode)
                    {
                        _game.ShowMarketPlace();
                    }
                    else
                    {
                        // The dialog names the killstreak and adds the manager's unlock text for
                        // it.
                        _game.GameScreen.ShowUIDialog("Locked", "The " + KillStreakManager.KillstreakString(killstreaks[selectedIndex]) + " Killstreak Is Locked.\n" + KillStreakManager.KillstreakUnlockString(killstreaks[selectedIndex]), true);
                    }
                }
            }
        }

        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Sprite lockedSprite = _game._uiSprites["Lock"];

            Rectangle screenRect = device.Viewport.TitleSafeArea;

            // the various menu item display boxes
            Rectangle menuPanel1, menuPanel2, menuPanel3;
            // Three equal columns across the title-safe area, e.g. a 1152-pixel-wide area gives
            // 384-pixel columns; only the middle one is used, to centre the title.
            menuPanel1 = new Rectangle(screenRect.Left, screenRect.Top, screenRect.Width / 3, screenRect.Height);
            menuPanel2 = new Rectangle(menuPanel1.Right, screenRect.Top, menuPanel1.Width, screenRect.Height);
            menuPanel3 = new Rectangle(menuPanel2.Right, screenRect.Top, menuPanel2.Width, screenRect.Height);

            // draw the menu title
            string title = "Select Killstreak";
            Vector2 titleSize = _game._largeSpaceFont.MeasureString(title);
            // The title sits at y 130, centred on the middle column by subtracting half its
            // measured width.
            Vector2 menuItemPos = new Vector2(menuPanel2.Center.X - titleSize.X / 2, 130);

            spriteBatch.Begin();
            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, title,
                menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            // Rows start at a fixed 500,165 regardless of viewport size, unlike the title.
            menuItemPos = new Vector2(500, 165);
            for (int i = 0; i < killstreaks.Count; i++)
            {
                Color color;
                // Row colour is orange for chosen, turquoise for addable and gray otherwise, each
                // with a brighter shade for the highlighted row; the addable test matches
                // SelectMenuItem, so the colour predicts what A will do.
                if (KillStreakChosen(killstreaks[i]))
                {
                    color = selectedIndex == i ? ALW2Colors.MenuBurntOrange : ALW2Colors.MenuDarkBurntOrange;
                }
                else if (KillStreakUnlocked(killstreaks[i]) && KillStreakAvailable(killstreaks[i]) && CanAddKillstreaks)
                {
                    color = selectedIndex == i ? ALW2Colors.MenuLightTurquoise : ALW2Colors.MenuDarkTurquoise;
                }
                else
                {
                    color = selectedIndex == i ? Color.DarkGray : Color.DimGray;
                }

                // A chosen item shows a red ">" and a locked one a lock icon; a chosen item gets
                // only the ">" even when it is locked.
                if (KillStreakChosen(killstreaks[i]))
                {
                    spriteBatch.DrawString(Font, ">", new Vector2(menuItemPos.X - 15, menuItemPos.Y), Color.Red);
                }
                else if (!KillStreakUnlocked(killstreaks[i]))
                {
                    spriteBatch.Draw(lockedSprite, new Vector2(menuItemPos.X - 20, menuItemPos.Y + 4), Color.White);
                }

                string levelNum = "";
                // The level label comes from the enum's integer value, not the list position:
                // values up to 2 show "3", 3 to 6 show "4", 7 to 10 show "5", and above 10 only
                // AdvancedUAV and MicroGrav get a label.
                if ((int)killstreaks[i] <= 2)
                {
                    levelNum = "3";
                }
                else if ((int)killstreaks[i] <= 6)
                {
                    levelNum = "4";
                }
                else if ((int)killstreaks[i] <= 10)
                {
                    levelNum = "5";
                }
                else if (killstreaks[i] == KillStreaks.AdvancedUAV)
                {
                    levelNum = "6";
                }
                else if (killstreaks[i] == KillStreaks.MicroGrav)
                {
                    levelNum = "7";
                }
                title = KillStreakManager.KillstreakString(killstreaks[i]);

                // The highlight bar uses a fixed x of 455 and width of 374, and the "<<" is placed
                // 5 pixels after the measured name.
                if (selectedIndex == i)
                {
                    // menu item highlight bar
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(455, (int)menuItemPos.Y + 2, 374, 25),
                        new Color(.3f, .3f, .3f, .3f));

                    spriteBatch.DrawString(Font, "<<", new Vector2(menuItemPos.X + Font.MeasureString(title).X + 5, menuItemPos.Y), ALW2Colors.MenuBurntOrange);
                }

                // The level label is drawn 35 pixels left of the name, in the row's colour.
                DrawingTools.DrawOutlinedText(spriteBatch, Font, levelNum, new Vector2(menuItemPos.X - 35, menuItemPos.Y), color, Color.Black, 1);
                DrawingTools.DrawOutlinedText(spriteBatch, Font, title, menuItemPos, color, Color.Black, 1);

                // Each row advances by the measured height of its own name.
                menuItemPos.Y = menuItemPos.Y + Font.MeasureString(title).Y;
            }

            // draw the killstreak sprite
            menuItemPos = new Vector2(900, 105);
            // The highlighted item's 150x150 sprite is drawn at 960,105, looked up by enum value
            // in KillStreakManager.Sprites.
            spriteBatch.Draw(KillStreakManager.Sprites[(int)killstreaks[selectedIndex]],
                new Rectangle((int)menuItemPos.X + 60, (int)menuItemPos.Y, 150, 150), Color.White);

            // show killstreak info text
            menuItemPos.Y = 125 + 150 + 15;
            // The name is drawn at x 900, y 290, below the sprite, whose bottom edge is at 255.
            title = KillStreakManager.KillstreakString(killstreaks[selectedIndex]);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, title,
                menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            // move down below killstreak name
            Vector2 nameSize = _game._medFont.MeasureString(title);
            // Moving down by the name height minus 10 puts the 2-pixel underline just under the
            // text, and the later +10 makes the definition start one name height below the name,
            // e.g. a 40-pixel name gives the underline at y 320 and the definition at y 330.
            menuItemPos.Y = menuItemPos.Y + (nameSize.Y - 10);

            // draw a line
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)menuItemPos.X, (int)menuItemPos.Y, (int)nameSize.X, 2), ALW2Colors.MenuLightTurquoise);

            // move down a little more
            menuItemPos.Y = menuItemPos.Y + 10;

            // draw the definition text
            title = KillStreakManager.KillstreakDefinitionString(killstreaks[selectedIndex]);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, title,
                menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            // draw unlock text if locked
            if (!KillStreakUnlocked(killstreaks[selectedIndex]))
            {
                // move down a little more
                menuItemPos.Y = menuItemPos.Y + 120;
                // Locked items add unlock text 120 pixels below the definition's top.
                title = KillStreakManager.KillstreakUnlockString(killstreaks[selectedIndex]);
                DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, title,
                    menuItemPos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            }


            spriteBatch.End();

            base.Draw(device, spriteBatch, gameTime);
        }

        /// <summary>
        /// True when the HUD's killstreak manager lists this killstreak as chosen; every colour,
        /// marker and rule in this menu reads this instead of keeping its own copy.
        /// </summary>
        private bool KillStreakChosen(KillStreaks killstreak)
        {
            if (_game.GameScreen.HUD.killStreakManager.KillStreaksChosen.Contains(killstreak))
                return true;
            return false;
        }

        /// <summary>
        /// Passes the manager's result through; SelectMenuItem treats true as a completed
        /// toggle-off.
        /// </summary>
        private bool RemoveKillStreak(KillStreaks killstreak)
        {
            return _game.GameScreen.HUD.killStreakManager.RemoveKillStreak(killstreak);
        }

        private void AddKillStreak(KillStreaks killstreak)
        {
            _game.GameScreen.HUD.killStreakManager.AddKillStreak(killstreak);
        }

        /// <summary>
        /// At most three killstreaks can be added: a fourth is refused while three are chosen.
        /// </summary>
        private bool CanAddKillstreaks
        {
            get
            {
                return _game.GameScreen.HUD.killStreakManager.KillStreaksChosen.Count < 3;
            }
        }

        /// <summary>
        /// Enforces one pick per group: an item is unavailable while another member of its group is
        /// chosen. The groups are {Ammo, UAV, RunFaster}, {Teleport, Armor, OpticCamo, TeamAmmo}
        /// and {CounterUAV, ReflectShots, Shield, TeamArmor}; an item never blocks itself, so a
        /// chosen item stays available.
        /// </summary>
        private bool KillStreakAvailable(KillStreaks killstreak)
        {
            switch (killstreak)
            {
                case KillStreaks.Ammo:
                    if (KillStreakChosen(KillStreaks.UAV)) return false;
                    if (KillStreakChosen(KillStreaks.RunFaster)) return false;
                    return true;
                case KillStreaks.UAV:
                    if (KillStreakChosen(KillStreaks.Ammo)) return false;
                    if (KillStreakChosen(KillStreaks.RunFaster)) return false;
                    return true;
                case KillStreaks.RunFaster:
                    if (KillStreakChosen(KillStreaks.UAV)) return false;
                    if (KillStreakChosen(KillStreaks.Ammo)) return false;
                    return true;
                case KillStreaks.Teleport:
                    if (KillStreakChosen(KillStreaks.Armor)) return false;
                    if (KillStreakChosen(KillStreaks.OpticCamo)) return false;
                    if (KillStreakChosen(KillStreaks.TeamAmmo)) return false;
                    return true;
                case KillStreaks.Armor:
                    if (KillStreakChosen(KillStreaks.Teleport)) return false;
                    if (KillStreakChosen(KillStreaks.OpticCamo)) return false;
                    if (KillStreakChosen(KillStreaks.TeamAmmo)) return false;
                    return true;
                case KillStreaks.OpticCamo:
                    if (KillStreakChosen(KillStreaks.Armor)) return false;
                    if (KillStreakChosen(KillStreaks.Teleport)) return false;
                    if (KillStreakChosen(KillStreaks.TeamAmmo)) return false;
                    return true;
                case KillStreaks.TeamAmmo:
                    if (KillStreakChosen(KillStreaks.Armor)) return false;
                    if (KillStreakChosen(KillStreaks.Teleport)) return false;
                    if (KillStreakChosen(KillStreaks.OpticCamo)) return false;
                    return true;
                case KillStreaks.CounterUAV:
                    if (KillStreakChosen(KillStreaks.Shield)) return false;
                    if (KillStreakChosen(KillStreaks.ReflectShots)) return false;
                    if (KillStreakChosen(KillStreaks.TeamArmor)) return false;
                    return true;
                case KillStreaks.ReflectShots:
                    if (KillStreakChosen(KillStreaks.Shield)) return false;
                    if (KillStreakChosen(KillStreaks.CounterUAV)) return false;
                    if (KillStreakChosen(KillStreaks.TeamArmor)) return false;
                    return true;
                case KillStreaks.Shield:
                    if (KillStreakChosen(KillStreaks.CounterUAV)) return false;
                    if (KillStreakChosen(KillStreaks.ReflectShots)) return false;
                    if (KillStreakChosen(KillStreaks.TeamArmor)) return false;
                    return true;
                case KillStreaks.TeamArmor:
                    if (KillStreakChosen(KillStreaks.CounterUAV)) return false;
                    if (KillStreakChosen(KillStreaks.ReflectShots)) return false;
                    if (KillStreakChosen(KillStreaks.Shield)) return false;
                    return true;
            }

            // Any killstreak without a case, such as AdvancedUAV and MicroGrav, is always
            // available.
            return true;
        }

        /// <summary>
        /// Redeemed promo codes in slots 0 or 2 unlock every killstreak; otherwise the local
        /// player's rank must reach the value UnlockRanks holds for this killstreak's enum value,
        /// e.g. rank 4 against a required 5 stays locked.
        /// </summary>
        public bool KillStreakUnlocked(KillStreaks killstreak)
        {
            if (_game.FrontEnd.PromoCodes[0].Redeemed || _game.FrontEnd.PromoCodes[2].Redeemed)
                return true;
            return RankManager.LocalPlayerRank >= KillStreakManager.UnlockRanks[(int)killstreak];
        }
    }
}
