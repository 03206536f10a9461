/*
 * Menu screen that lists five gun types and lets the player choose which one fills the HUD's
 * PlayersGuns slot 1. OnPlayerInput moves a wrapping selection index, closes the screen, or calls
 * SelectMenuItem. Draw reads that same index to highlight a row and to show the selected gun's
 * picture, description and unlock text. GunUnlocked is the shared rule that both drawing and
 * selection use: redeemed promo code entries in FrontEnd first, then the local player's rank
 * against the gun's UnlockRank. Choosing an unlocked gun writes it to both the HUD slot and
 * PlayerStats.PrimaryWeapon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Audio;
using DRARAVAN.Timers;
using DRARAVAN.Input;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.Drawing;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class PrimaryWeaponScreen : DRARAVAN.Drawing.UI.Screen
    {
        /// <summary>
        /// Index into Guns of the highlighted row. Input code keeps it between 0 and Guns.Count - 1
        /// by wrapping at either end.
        /// </summary>
        private int selectedIndex = 0;

        private OneShotTimer waitScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(0.5));
        private OneShotTimer autoScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(0.1));

        private AvatarLaserWars2Game _game = AvatarLaserWars2Game.Instance;

        DRARAVAN.Drawing.UI.TextRegionElement activeItemDefinition;

        /// <summary>
        /// The order gun types are added in the constructor is the order rows are drawn and the
        /// order the selection steps through.
        /// </summary>
        List<GunClass> Guns = new List<GunClass>();

        public PrimaryWeaponScreen()
            : base(true, true)
        {
            Guns.Add(GunClass.GetGunType(GunID.AssaultRifle));
            Guns.Add(GunClass.GetGunType(GunID.LightMachineGun));
            Guns.Add(GunClass.GetGunType(GunID.Sniper));
            Guns.Add(GunClass.GetGunType(GunID.Shotgun));
            Guns.Add(GunClass.GetGunType(GunID.SMG));

            // Text box on the right-hand panel. Draw replaces its text with the selected gun's
            // GunDefinition each frame.
            activeItemDefinition = new DRARAVAN.Drawing.UI.TextRegionElement(_game._smallFont);
            activeItemDefinition.Location = new Vector2(900, 330);
            activeItemDefinition.Size = new Vector2(275, 200);
            activeItemDefinition.Color = ALW2Colors.MenuLightTurquoise;
            activeItemDefinition.OutlineWidth = 1;
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            // Stick tilts smaller than 0.25 in either direction are ignored when deciding whether
            // the selection moves.
            float analogDeadzone = 0.25f;

            // The stick tests fire only on the frame the stick crosses the deadzone, not while it
            // is held. For example, last Y = -0.1 and current Y = -0.6 moves down once; the next
            // frame, with last Y = -0.6, no longer passes the LastState test.
            if (controller.PressedDPad.Down || controller.PressedButtons.RightShoulder || (controller.CurrentState.ThumbSticks.Left.Y < -analogDeadzone && controller.LastState.ThumbSticks.Left.Y > -analogDeadzone) || (controller.CurrentState.ThumbSticks.Right.Y < -analogDeadzone && controller.LastState.ThumbSticks.Right.Y > -analogDeadzone))
            {
                DRARAVAN.Audio.SoundManager.Instance.PlayInstance("Click");
                selectedIndex++;

                // Moving down past the last gun wraps to the first one. For example, with five
                // guns, index 4 plus 1 becomes 0.
                if (selectedIndex >= Guns.Count)
                    selectedIndex = 0;
            }
            if (controller.PressedDPad.Up || controller.PressedButtons.LeftShoulder || (controller.CurrentState.ThumbSticks.Left.Y > analogDeadzone && controller.LastState.ThumbSticks.Left.Y < analogDeadzone) || (controller.CurrentState.ThumbSticks.Right.Y > analogDeadzone && controller.LastState.ThumbSticks.Right.Y < analogDeadzone))
            {
                DRARAVAN.Audio.SoundManager.Instance.PlayInstance("Click");
                selectedIndex--;

                // Moving up past the first gun wraps to the last one, so index -1 becomes
                // Guns.Count - 1.
                if (selectedIndex < 0)
                    selectedIndex = Guns.Count - 1;
            }

            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                DRARAVAN.Audio.SoundManager.Instance.PlayInstance("Click");
                PopMe();
            }

            // The click or error sound for this press is played inside SelectMenuItem, because
            // which one plays depends on whether the gun is locked.
            if (controller.PressedButtons.A || controller.PressedButtons.Start)
            {
                SelectMenuItem();
            }
            base.OnPlayerInput(controller, gameTime);
        }

        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Sprite lockSprite = _game._uiSprites["Lock"]; ;


            // Splits the title-safe area into three equal-width columns. For example, a width of
            // 1152 gives three columns of 384. Only the second column is used, to center the
            // title; the list and detail panel use fixed coordinates.
            Rectangle dispRect = device.Viewport.TitleSafeArea;
            Rectangle firstColumn = new Rectangle(dispRect.Left, dispRect.Top, dispRect.Width / 3, dispRect.Height);
            Rectangle secondColumn = new Rectangle(firstColumn.Right, dispRect.Top, firstColumn.Width, dispRect.Height);
            Rectangle thirdColumn = new Rectangle(secondColumn.Right, dispRect.Top, secondColumn.Width, dispRect.Height);

            string title = "Select Primary";
            Vector2 startPosition = new Vector2(secondColumn.Center.X - _game._largeSpaceFont.MeasureString(title).X / 2, 130);

            spriteBatch.Begin();
            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, title, startPosition, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            startPosition = new Vector2(500, 165);

            for (int i = 0; i < Guns.Count; i++)
            {
                Color textmenuColor;

                // Row colour is decided in priority order: the gun already in HUD slot 1 is
                // orange, other unlocked guns are turquoise, and locked guns are grey with a lock
                // icon drawn just left of the name. The selected row uses the brighter shade of
                // its colour.
                if (_game.GameScreen.HUD.PlayersGuns[1] == Guns[i])
                {
                    if (selectedIndex == i)
                        textmenuColor = ALW2Colors.MenuBurntOrange;
                    else
                        textmenuColor = ALW2Colors.MenuDarkBurntOrange;
                }
                else
                {
                    if (GunUnlocked(Guns[i]))
                    {
                        if (selectedIndex == i)
                            textmenuColor = ALW2Colors.MenuLightTurquoise;
                        else
                            textmenuColor = ALW2Colors.MenuDarkTurquoise;
                    }
                    else
                    {
                        if(selectedIndex == i)
                            textmenuColor = Color.DarkGray;
                        else
                            textmenuColor = Color.DimGray;

                        lockSprite.Draw(spriteBatch,new Vector2(startPosition.X - 20, startPosition.Y + 5), Color.White);
                    }
                }

                if (selectedIndex == i)
                {
                    // The selected row also gets a translucent bar and a "<<" marker placed 5
                    // pixels after the measured width of the gun's name.
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(455, (int)startPosition.Y + 2, 374, 25), new Color(0.3f, 0.3f, 0.3f, 0.3f));
                    spriteBatch.DrawString(_game._medFont, "<<", new Vector2(startPosition.X + _game._medFont.MeasureString(Guns[i].GunName).X + 5, startPosition.Y), ALW2Colors.MenuBurntOrange);
                }

                DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, Guns[i].GunName, startPosition, textmenuColor, Color.Black, 1);
                // Each row advances by the measured height of its own name, so rows stack without
                // a fixed spacing.
                startPosition.Y += _game._medFont.MeasureString(Guns[i].GunName).Y;
            }

            startPosition = new Vector2(900, 105);

            Guns[selectedIndex].sprite.Draw(spriteBatch, new Rectangle((int)startPosition.X + 60, (int)startPosition.Y, 150, 150), Color.White);

            startPosition.Y = 290;

            title = Guns[selectedIndex].GunName;
            DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, title, startPosition, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            Vector2 textSize = _game._medFont.MeasureString(title);

            // The underline is drawn 10 pixels above the bottom of the measured name and is as
            // wide as the name. The position then moves back down those 10 pixels.
            startPosition.Y += textSize.Y - 10;
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)startPosition.X, (int)startPosition.Y, (int)textSize.X, 2), ALW2Colors.MenuLightTurquoise);
            startPosition.Y += 10;

            activeItemDefinition.Text = Guns[selectedIndex].GunDefinition;
            activeItemDefinition.Draw(device, spriteBatch, gameTime, false);

            // Unlock text appears only for a locked gun, 120 pixels below the underline.
            if (!GunUnlocked(Guns[selectedIndex]))
            {
                startPosition.Y += 120;

                title = Guns[selectedIndex].UnlockString();
                DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, title, startPosition, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            }

            spriteBatch.End();
            base.Draw(device, spriteBatch, gameTime);
        }

        public bool GunUnlocked(GunClass gun)
        {
            // Redeemed entries 0 or 3 unlock every gun. Otherwise, one entry per gun unlocks the
            // light machine gun, SMG, shotgun and sniper individually. The assault rifle has no
            // entry of its own, so without entries 0 or 3 it depends on rank alone.
            if (_game.FrontEnd.PromoCodes[0].Redeemed || _game.FrontEnd.PromoCodes[3].Redeemed)
                return true;

            switch (gun.ID)
            {
                case GunID.LightMachineGun:
                    if (_game.FrontEnd.PromoCodes[6].Redeemed)
                        return true;
                    break;
                case GunID.SMG:
                    if (_game.FrontEnd.PromoCodes[5].Redeemed)
                        return true;
                    break;
                case GunID.Shotgun:
                    if (_game.FrontEnd.PromoCodes[8].Redeemed)
                        return true;
                    break;
                case GunID.Sniper:
                    if (_game.FrontEnd.PromoCodes[7].Redeemed)
                        return true;
                    break;
            }

            // Rank is compared by enum order, so any rank at or above the gun's UnlockRank unlocks
            // it.
            return RankManager.LocalPlayerRank >= gun.UnlockRank;
        }

        private void SelectMenuItem()
        {
           
            // Selecting the gun that is already equipped does nothing, not even a sound.
            if (_game.GameScreen.HUD.PlayersGuns[1] != Guns[selectedIndex])
            {
                if (GunUnlocked(Guns[selectedIndex]))
                {
                    // The HUD slot and the saved PlayerStats.PrimaryWeapon are updated together,
                    // so the active gun and the stored choice stay in step.
                    _game.GameScreen.HUD.PlayersGuns[1] = Guns[selectedIndex];
                    _game.PlayerStats.PrimaryWeapon = Guns[selectedIndex].ID;
                    DRARAVAN.Audio.SoundManager.Instance.PlayInstance("Click");
                }
                else
                {
                    DRARAVAN.Audio.SoundManager.Instance.PlayInstance("MenuError");

                    // In trial mode, a locked gun opens the marketplace instead of showing the
                    // dialog with the gun's unlock requirement.
                    if (Guide.IsTrialMode)
                    {
                        _game.ShowMarketPlace();
                    }
                    else
                    {
                        _game.GameScreen.ShowUIDialog("Locked", "The " + Guns[selectedIndex].GunName + " Is Locked.\n" + Guns[selectedIndex].UnlockString(), true);
                    }
                }
            }
        }
    }
}
