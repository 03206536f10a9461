/*
 * Builds the loadout summary menu with nine selectable rows: primary gun, sidearm, lethal grenade,
 * tactical grenade, perk, three killstreak slots and laser color. OnPlayerInput moves
 * selectedIndex through those rows and either pops this screen or hands the chosen row to the
 * matching game-screen method through SelectMenuItem. Draw reads the current loadout from the HUD,
 * PlayerStats and LocalPlayer every frame rather than caching it. While drawing the rows, it also
 * collects the name, definition and sprite of whichever row matches selectedIndex. It uses those
 * values for a detail panel on the right, which it shows only while the UI group's current screen
 * is an EquipScreenGroup.
 */
using DRARAVAN.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DRARAVAN.Input;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class EquipScreen : Screen
    {
        AvatarLaserWars2Game _game;
        SpriteFont _largeFont;
        SpriteFont _smallFont;
        SpriteFont _medFont;
        Sprite Background;
        /// <summary>
        /// Row cursor, kept in 0..8 by OnPlayerInput. Each value maps to one case in SelectMenuItem
        /// and one highlighted row in Draw, so changing the row count means updating the wrap
        /// limits, the switch and the Draw branches together.
        /// </summary>
        public int selectedIndex =0;
        /// <summary>
        /// Text box for the selected item's description. Its position and size are fixed here, and
        /// Draw only swaps in its Text each frame.
        /// </summary>
        TextRegionElement activeItemDefinition;

        public bool isActive = true;

      
        public EquipScreen(AvatarLaserWars2Game game) : base(true, false)
        {
            _game = game;
            _largeFont = _game._largeSpaceFont;
            _smallFont = _game._smallFont;
            _medFont = _game._medFont;
            Background = _game._largeuiSprites["UIFrame_Equip"];
            // The description uses the small font and sits in a 275x200 box at (900, 330), below
            // the detail-panel name drawn at y 290.
            activeItemDefinition = new TextRegionElement(_smallFont);
            activeItemDefinition.Location = new Vector2(900, 330);
            activeItemDefinition.Size = new Vector2(275, 200);
            activeItemDefinition.Color = ALW2Colors.MenuLightTurquoise;
            activeItemDefinition.OutlineWidth = 1;
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            // Stick movement counts as a step only when it crosses this threshold between the last
            // and current frame. For example, last Y -0.1 and current Y -0.4 moves down once,
            // while holding at -0.6 on both frames does not repeat.
            float thresh = 0.25f;
            // Down can come from the D-pad, the right shoulder button or a downward crossing on
            // either stick. After the cursor passes row 8 it wraps to 0.
            if (controller.PressedDPad.Down || controller.PressedButtons.RightShoulder ||
                ((controller.CurrentState.ThumbSticks.Left.Y < -thresh && controller.LastState.ThumbSticks.Left.Y > -thresh) ||
                (controller.CurrentState.ThumbSticks.Right.Y < -thresh && controller.LastState.ThumbSticks.Right.Y > -thresh)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex++;
                if (selectedIndex > 8)
                {
                    selectedIndex = 0;
                }
            }

            // Up mirrors the down test, and going above row 0 wraps to 8. The two tests are
            // independent, so if one stick crosses down and the other crosses up in the same
            // frame, both run: two clicks play and the index ends where it started.
            if (controller.PressedDPad.Up || controller.PressedButtons.LeftShoulder ||
                ((controller.CurrentState.ThumbSticks.Left.Y > thresh && controller.LastState.ThumbSticks.Left.Y < thresh) ||
                (controller.CurrentState.ThumbSticks.Right.Y > thresh && controller.LastState.ThumbSticks.Right.Y < thresh)))
            {
                SoundManager.Instance.PlayInstance("Click");
                selectedIndex--;
                if (selectedIndex < 0)
                {
                    selectedIndex = 8;
                }
            }

            // B or Back closes this screen by popping the game screen's UI group. The A/Start
            // check below is not an else branch, so it is still evaluated in the same frame.
            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                SoundManager.Instance.PlayInstance("Click");
                _game.GameScreen._uiGroup.PopScreen();
            }
            
            if (controller.PressedButtons.A || controller.PressedButtons.Start)
            {
                SoundManager.Instance.PlayInstance("Click");
                SelectMenuItem();
            }

            // The base handler runs after this screen's own handling on every call.
            base.OnPlayerInput(controller, gameTime);
        }

        /// <summary>
        /// Opens the sub-screen for the current row. Rows 5, 6 and 7 are the three killstreak
        /// slots, and all three open the same killstreak menu. Any index outside 0..8 matches no
        /// case and does nothing.
        /// </summary>
        private void SelectMenuItem()
        {
            switch (selectedIndex)
            {
                case (0):
                    _game.GameScreen.ShowPrimaryWeaponScreen();
                    break;
                case (1):
                    _game.GameScreen.ShowSidearmScreen();
                    break;
                case (2):
                    _game.GameScreen.ShowLethalGrenadeScreen();
                    break;
                case (3):
                    _game.GameScreen.ShowTacticalGrenadeScreen();
                    break;
                case (4):
                    _game.GameScreen.ShowPerksScreen();
                    break;
                case (5):
                    _game.GameScreen.ShowKillstreaksMenu();
                    break;
                case (6):
                    _game.GameScreen.ShowKillstreaksMenu();
                    break;
                case (7):
                    _game.GameScreen.ShowKillstreaksMenu();
                    break;
                case (8):
                    _game.GameScreen.ShowColorScreen();
                    break;
            }
        }

        /// <summary>
        /// Also advances the game screen's SummaryScreen each frame, so it keeps updating while
        /// this screen is shown.
        /// </summary>
        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            _game.GameScreen.SummaryScreen.Update(game, gameTime);
            base.Update(game, gameTime);
        }


        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Only the title-safe area's left edge is used for the row column, through rect.X. The
            // Back prompt is anchored to its bottom-right corner.
            Rectangle titleSafe = device.Viewport.TitleSafeArea;
            Rectangle rect = new Rectangle(titleSafe.Left, titleSafe.Top,
                titleSafe.Width / 3, titleSafe.Height);
            spriteBatch.Begin();

            // The full viewport is first dimmed with a half-transparent black fill, and then the
            // equip frame sprite is stretched over the same area.
            Rectangle window = new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height);
            spriteBatch.Draw(_game.DummyTexture, window, new Color(0f, 0f, 0f, .5f));
            spriteBatch.Draw(Background, window, Color.White);

            string statName;
            string statDef;
            string selectedName;
            Sprite statImg;
            Color textColor;
            // Every row gets a 374x20 box at x 64. The grey transBoxColor marks the selected row,
            // and the darker transBoxColor2 marks the others.
            Color transBoxColor = new Color(.3f, .3f, .3f, .3f);
            Color transBoxColor2 = new Color(0f, 0f, 0f, .3f);
            // Layout runs down from y 170. Each header adds 30, each single item row adds 30, and
            // killstreak slots add 25 each. That places the headers at 170, 230, 290, 350, 410,
            // 470 and 580, the killstreak slots at 500, 525 and 550, and the laser bar row at 610.
            Vector2 loc = new Vector2(rect.X, 170);
            //header, primary level, primary gun, sidearm level, sidearm gun, grenade, perks, killstreaks, color

            // #0: msg , Primary Level
            statName = "Primary";
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, statName, loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            loc.Y += 30;

            //#2:  Primary Gun
            loc.X += 45;
            // The primary row reads PlayersGuns[1], while the sidearm row below reads
            // PlayersGuns[0].
            statName = _game.GameScreen.HUD.PlayersGuns[1].GunName;
            // The detail-panel values are reset once here and then overwritten only by the row
            // whose index matches selectedIndex. If the selected row supplies nothing, the panel
            // shows empty text and no image.
            statDef = "";
            selectedName = "";
            statImg = null;
            if (selectedIndex == 0)
            {
                selectedName = statName;
                statDef = _game.GameScreen.HUD.PlayersGuns[1].GunDefinition;
                statImg = _game.GameScreen.HUD.PlayersGuns[1].sprite;
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y)+1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), 
                    transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            loc.X -= 45;
            loc.Y += 30;

            // #0: msg , Sidearm Level
            statName = "Sidearm";
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, statName, loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            loc.Y += 30;

            //#4:  Sidearm Gun
            loc.X += 45;
            statName = _game.GameScreen.HUD.PlayersGuns[0].GunName;
            if (selectedIndex == 1)
            {
                selectedName = statName;
                statDef = _game.GameScreen.HUD.PlayersGuns[0].GunDefinition;
                statImg = _game.GameScreen.HUD.PlayersGuns[0].sprite;
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            loc.X -= 45;
            loc.Y += 30;


            // #0: msg , Grenade
            statName = "Grenade";
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, statName, loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            loc.Y += 30;

            //#5:  Grenade (lethal)
            loc.X += 45;

            // Grenade names and definitions come from PlayerStats. The grenade sprite is looked up
            // by the grenade value cast to int, so Grenade.Sprites must have an entry for each
            // value.
            statName = Grenade.GrenadeName(_game.PlayerStats.LethalGrenade);
            if (selectedIndex == 2)
            {
                selectedName = statName;
                // The lethal and tactical rows each get their definition text from the matching
                // grenade selection screen's static helper.
                statDef = LethalGrenadeScreen.GrenadeDefinition(_game.PlayerStats.LethalGrenade);
                statImg = Grenade.Sprites[(int)_game.PlayerStats.LethalGrenade];
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            loc.X -= 45;
            loc.Y += 30;


            // #0: msg , Tactical
            statName = "Tactical";
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, statName, loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            loc.Y += 30;
            loc.X += 45;
            statName = Grenade.GrenadeName(_game.PlayerStats.TacticalGrenade);
            if (selectedIndex == 3)
            {
                selectedName = statName;
                statDef = TacticalGrenadeScreen.GrenadeDefinition(_game.PlayerStats.TacticalGrenade);
                statImg = Grenade.Sprites[(int)_game.PlayerStats.TacticalGrenade];
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            loc.X -= 45;
            loc.Y += 30;

            // #0: msg , Perk
            statName = "Perk";
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, statName, loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            loc.Y += 30;
            loc.X += 45;
            // The perk comes from LocalPlayer rather than PlayerStats. Its sprite is indexed by
            // casting the perk value to int.
            statName = PerksManager.PerkString(_game.LocalPlayer.Perk);
            if (selectedIndex == 4)
            {
                selectedName = statName;
                statDef = PerksManager.PerkDefinitionString(_game.LocalPlayer.Perk);
                statImg = PerksManager.Sprites[(int)_game.LocalPlayer.Perk];
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            loc.X -= 45;
            loc.Y += 30;



            // #0: msg , Killstreaks
            statName = "Killstreaks";
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, statName, loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            loc.Y += 30;
            loc.X += 45;
            // Each killstreak slot reads its entry from KillStreaksChosen only when the list is
            // long enough, and shows "<NONE>" otherwise. For example, with one killstreak chosen
            // and selectedIndex 6, the second slot reads "<NONE>", its row is still highlighted,
            // and the detail panel stays blank.
            if (_game.GameScreen.HUD.killStreakManager.KillStreaksChosen.Count >= 1)
            {
                statName = KillStreakManager.KillstreakString(_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[0]);
                if (selectedIndex == 5)
                {
                    selectedName = statName;
                    statDef = KillStreakManager.KillstreakDefinitionString(_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[0]);
                    statImg = KillStreakManager.Sprites[(int)_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[0]];
                }
            }
            else
            {
                statName = "<NONE>";
            }
            // Highlighting is decided separately from the count check, so an empty slot can still
            // be selected and activated.
            if (selectedIndex == 5)
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            // The three slots share one indent and step down 25 pixels instead of 30. The indent
            // is only undone after the third slot.
            loc.Y += 25;
            if (_game.GameScreen.HUD.killStreakManager.KillStreaksChosen.Count >= 2)
            {
                statName = KillStreakManager.KillstreakString(_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[1]);
                if (selectedIndex == 6)
                {
                    selectedName = statName;
                    statDef = KillStreakManager.KillstreakDefinitionString(_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[1]);
                    statImg = KillStreakManager.Sprites[(int)_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[1]];
                }
            }
            else
            {
                statName = "<NONE>";
            }
            if (selectedIndex == 6)
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            loc.Y += 25;
            if (_game.GameScreen.HUD.killStreakManager.KillStreaksChosen.Count >= 3)
            {
                statName = KillStreakManager.KillstreakString(_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[2]);
                if (selectedIndex == 7)
                {
                    selectedName = statName;
                    statDef = KillStreakManager.KillstreakDefinitionString(_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[2]);
                    statImg = KillStreakManager.Sprites[(int)_game.GameScreen.HUD.killStreakManager.KillStreaksChosen[2]];
                }
            }
            else
            {
                statName = "<NONE>";
            }
            if (selectedIndex == 7)
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            statName, loc, textColor, Color.Black, 1);
            loc.X -= 45;
            loc.Y += 30;

            // #0: msg , Laser Color
            statName = "Laser Color";
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, statName, loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            loc.Y += 30;
            loc.X += 45;

            // The laser color row has no text. Selecting it highlights the row but leaves the
            // detail panel's name, definition and image empty.
            if (selectedIndex == 8)
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor);
                textColor = ALW2Colors.MenuBurntOrange;
                DrawingTools.DrawOutlinedText(spriteBatch, _smallFont,
            ">", new Vector2(loc.X - 15, loc.Y), textColor, Color.Black, 1);
            }
            else
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(64, (int)(loc.Y) + 1, 374, 20), transBoxColor2);
                textColor = ALW2Colors.MenuDarkBurntOrange;
            }
            // The current laser color is shown as a 200x10 bar, drawn 6 pixels down inside the
            // 20-pixel row box.
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)(loc.X), (int)(loc.Y) + 6, 200, 10), _game.LocalPlayer.LaserColor);

            // The Back prompt text is measured first so it can be right- and bottom-aligned inside
            // the title-safe area.
            Vector2 size = _smallFont.MeasureString(" Back");
            loc = new Vector2(titleSafe.Right - size.X, titleSafe.Bottom - size.Y);

            DrawingTools.DrawOutlinedText(spriteBatch, _smallFont, " Back",
        loc, Color.White, Color.Black, 1);
            // The B button image is scaled to the text height while keeping its aspect ratio. For
            // example, a 20-pixel text height with a 40x40 image gives a ratio of 0.5 and a
            // 20-pixel width, and the image is placed directly left of the text.
            float imgRatio = size.Y / ControllerImages.B.Height;
            int imgWidth = (int)(ControllerImages.B.Width * imgRatio);
            spriteBatch.Draw(ControllerImages.B, new Rectangle((int)(loc.X) - imgWidth, (int)(loc.Y), imgWidth, (int)(size.Y)), Color.White);

            // The detail panel is drawn only when the UI group's current screen is an
            // EquipScreenGroup. Otherwise only the list and Back prompt appear.
            if (_game.GameScreen._uiGroup.CurrentScreen is EquipScreenGroup)
            {
                loc = new Vector2(900, 105);
                // statImg is still null when the selected row is an empty killstreak slot or the
                // laser color row, so the image is skipped in those cases.
                if (statImg != null)
                {
                    // The item image is 150x150, offset 60 pixels right of the panel's x of 900.
                    spriteBatch.Draw(statImg, new Rectangle((int)loc.X + 60, (int)loc.Y, 150, 150), Color.White);
                }
                loc.Y = 290;
                DrawingTools.DrawOutlinedText(spriteBatch, _medFont, selectedName,
            loc, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

                // The text region is refilled every frame from whichever row was selected while
                // drawing the list above.
                activeItemDefinition.Text = statDef;
                activeItemDefinition.Draw(device, spriteBatch, gameTime, false);

            }
            // The sprite batch is ended before calling the base Draw, so the base class draws
            // outside this Begin/End pair.
            spriteBatch.End();
            base.Draw(device, spriteBatch, gameTime);
        }



    }


}
