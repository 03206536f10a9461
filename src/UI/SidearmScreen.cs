/*
 * Menu screen for choosing a sidearm. The constructor fills a gun list, which holds only the
 * pistol, and sets up a text panel for the selected gun's description. OnPlayerInput moves a
 * wrapping selection index using the D-pad, the shoulder buttons or either thumbstick. Draw
 * renders the title, the list with its highlight, and the selected gun's sprite, name and
 * description. B or Back pops the screen, while A or Start calls SelectMenuItem only when there is
 * more than one gun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class SidearmScreen : Screen
    {
        /// <summary>
        /// Draw indexes Guns with this value directly, so it must stay within 0 to Count - 1.
        /// </summary>
        int selectedIndex = 0;
        List<GunClass> Guns = new List<GunClass>();
        TextRegionElement activeItemDefinition;
        AvatarLaserWars2Game _game = AvatarLaserWars2Game.Instance;
        OneShotTimer waitScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(.5));
        OneShotTimer autoScrollTimer = new OneShotTimer(TimeSpan.FromSeconds(.1f));

        public SidearmScreen()
            : base(true, true)
        {
            this.Guns.Add(GunClass.GetGunType(GunID.Pistol));

            this.activeItemDefinition = new TextRegionElement(_game._smallFont);
            this.activeItemDefinition.Location = new Vector2(900, 330);
            this.activeItemDefinition.Size = new Vector2(275, 200);
            this.activeItemDefinition.Color = ALW2Colors.MenuLightTurquoise;
            this.activeItemDefinition.OutlineWidth = 1;
        }
        protected override void OnPlayerInput(DRARAVAN.Input.GameController controller, GameTime gameTime)
        {
            // A stick counts as one step only on the frame it crosses 0.25 outward from the centre
            // side. Holding it past the threshold does not keep scrolling.
            float sens = .25f;

            // With a single gun there is nothing to scroll, so all navigation input is ignored.
            if (this.Guns.Count > 1)
            {
                // Down moves forward and wraps from the last gun to the first. With 3 guns, index
                // 2 becomes 0.
                if (controller.PressedDPad.Down || controller.PressedButtons.RightShoulder ||
                    controller.CurrentState.ThumbSticks.Left.Y < -sens && controller.LastState.ThumbSticks.Left.Y > -sens ||
                    controller.CurrentState.ThumbSticks.Right.Y < -sens && controller.LastState.ThumbSticks.Right.Y > -sens)
                {
                    DRARAVAN.Audio.SoundManager.Instance.PlayInstance("Click");
                    this.selectedIndex++;

                    if (this.selectedIndex >= this.Guns.Count)
                        this.selectedIndex = 0;
                }

                // Up mirrors this and wraps from index 0 to Count - 1.
                if (controller.PressedDPad.Up || controller.PressedButtons.LeftShoulder ||
                    controller.CurrentState.ThumbSticks.Left.Y > sens && controller.LastState.ThumbSticks.Left.Y < sens ||
                    controller.CurrentState.ThumbSticks.Right.Y > sens && controller.LastState.ThumbSticks.Right.Y < sens)
                {
                    DRARAVAN.Audio.SoundManager.Instance.PlayInstance("Click");
                    this.selectedIndex--;

                    if (this.selectedIndex < 0)
                        this.selectedIndex = this.Guns.Count - 1;
                }


            }

            if (controller.PressedButtons.B ||
                    controller.PressedButtons.Back)
            {
                DRARAVAN.Audio.SoundManager.Instance.PlayInstance("Click");
                this.PopMe();
            }

            if (controller.PressedButtons.A || controller.PressedButtons.Start)
            {
                if (this.Guns.Count > 1)
                    this.SelectMenuItem();
            }

            base.OnPlayerInput(controller, gameTime);

        }

        public override void Draw(GraphicsDevice device, Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Microsoft.Xna.Framework.GameTime gameTime)
        {
            Rectangle area = device.Viewport.TitleSafeArea;

            // Splits the title-safe area into three equal columns. Only the middle column is used,
            // to centre the title.
            Rectangle left = new Rectangle(area.Left, area.Top, area.Width / 3, area.Height);
            Rectangle mid = new Rectangle(left.Right, area.Top, left.Width, area.Height);
            Rectangle right = new Rectangle(mid.Right, area.Top, mid.Width, area.Height);

            Rectangle ScrollArea = new Rectangle(area.Left + 100, area.Center.Y - 160, 110, 110);

            string text = "Select Sidearm";

            // Centres the title by subtracting half its measured width from the middle column's
            // centre, at a fixed y of 130.
            Vector2 pos = new Vector2(mid.Center.X - _game._largeSpaceFont.MeasureString(text).X / 2,
                                      130);

            spriteBatch.Begin();

            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, text, pos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            pos = new Vector2(500f, 165);

            Color color;

            // Names are stacked from y 165, each row stepping down by its measured text height.
            // The selected row gets a translucent grey bar and a "<<" marker placed 5 pixels past
            // the end of its name.
            for (int i = 0; i < this.Guns.Count; i++)
            {
                if (this.selectedIndex == i)
                {
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(455, (int)pos.Y + 2, 374, 25), new Color(.3f, .3f, .3f, .3f));
                    spriteBatch.DrawString(_game._medFont, "<<", new Vector2(pos.X + _game._medFont.MeasureString(this.Guns[i].GunName).X + 5, pos.Y), ALW2Colors.MenuBurntOrange);
                }
                color = ((this.selectedIndex == i) ? ALW2Colors.MenuBurntOrange : ALW2Colors.MenuDarkBurntOrange);

                DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, this.Guns[i].GunName, pos, color, Color.Black, 1);

                pos.Y += (_game._medFont.MeasureString(this.Guns[i].GunName).Y);
            }

            pos = new Vector2(900f, 105);

            // Detail column: the selected gun's sprite is drawn 150 pixels square, then its name
            // at y 290.
            spriteBatch.Draw(this.Guns[this.selectedIndex].sprite, new Rectangle((int)pos.X + 60, (int)pos.Y, 150, 150), Color.White);

            pos.Y = 290;

            text = this.Guns[selectedIndex].GunName;

            DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, text, pos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            Vector2 textSize = _game._medFont.MeasureString(text);

            // Moves 10 pixels up from the bottom of the text so the 2-pixel rule, as wide as the
            // name, sits under the glyphs. It then steps back down 10.
            pos.Y += textSize.Y - 10f;
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)pos.X, (int)pos.Y, (int)textSize.X, 2), ALW2Colors.MenuLightTurquoise);
            pos.Y += 10;
            // The description text is reassigned on every draw. The panel draws at the location
            // set in the constructor, not at pos.
            this.activeItemDefinition.Text = this.Guns[this.selectedIndex].GunDefinition;
            this.activeItemDefinition.Draw(device, spriteBatch, gameTime, false);

            spriteBatch.End();

            base.Draw(device, spriteBatch, gameTime);
        }

        private void SelectMenuItem()
        {
            GunClass selectedGun = _game.GameScreen.HUD.PlayersGuns[(int)LocalGunSlot.Sidearm];
            GunClass gun = this.Guns[selectedIndex];
        }
    }
}
