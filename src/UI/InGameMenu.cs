/*
 * The in-game pause menu dims the running match, lists menu actions on the left of the title-safe
 * area and draws a tactical map on the right. Update hides or shows the Purchase and Invite
 * entries on every frame and keeps the radar timers running, so the map blips keep pulsing while
 * paused. DrawMap fits the map image to its area by aspect ratio and converts world X/Z positions
 * into pixels inside that rectangle. It then plots teammates, the local player and radar-revealed
 * enemies as arrows, and plots other enemies as pulsing blips when a UAV or recent activity
 * reveals them. No players are plotted while the ECM grenade timer is still running.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Input;
using DRARAVAN.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;
using DRARAVAN.Text;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Timers;
#endregion

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class InGameMenu : MenuScreen
    {
        AvatarLaserWars2Game _game;
        MenuItemElement purchaseInGameControl;
        MenuItemElement inviteControl;

        Sprite _mapBackground;
        Sprite _playerIndicator;
        Sprite _blipPlayerIndicator;
        
        /// <summary>
        /// Menu items appear in the order they are added, and selections report the matching
        /// InGameMenuItems value. The Purchase and Invite items are kept in fields so Update can
        /// toggle them. The menu is limited to a 525-pixel-wide strip at the left across the
        /// title-safe height, which leaves the right half of the screen for the map.
        /// </summary>
        public InGameMenu(AvatarLaserWars2Game game)
            : base(game._largeFont, ALW2Colors.MenuBlue, Color.White, false)
        {
            _game = game;

            SelectSound = "Click";
            ClickSound = "Click";

            AddMenuItem("Return", InGameMenuItems.Return);
            purchaseInGameControl = AddMenuItem("Purchase", InGameMenuItems.Purchase);
            inviteControl = AddMenuItem("Invite Friends", InGameMenuItems.Invite);
            AddMenuItem("Controls", InGameMenuItems.Controls);
            AddMenuItem("Settings", InGameMenuItems.Settings);
            
            AddMenuItem("Main Menu", InGameMenuItems.Quit);

            VerticalAlignment = VerticalAlignmentTypes.Top;
            HorizontalAlignment = HorizontalAlignmentTypes.Center;

            DrawArea = new Rectangle(0, game.GraphicsDevice.Viewport.TitleSafeArea.Top, 525,
                    game.GraphicsDevice.Viewport.TitleSafeArea.Height);

            _mapBackground = _game._uiSprites["MapBackground_Pause"];
            _playerIndicator = _game._uiSprites["Indicator"];
            _blipPlayerIndicator = _game._uiSprites["BlipIndicator"];

            LineSpacing = -20;
             
        }



        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            SignedInGamer gamer = Screen.CurrentGamer;

            // Purchase is offered only while the game runs in trial mode.
            purchaseInGameControl.Visible = Guide.IsTrialMode;
            // Invite needs an online session, a gamer whose communication privilege isn't Blocked,
            // and a gamer who isn't a guest.
            inviteControl.Visible = (_game.IsOnlineGame && gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked && !gamer.IsGuest);

            // Advancing the radar here keeps the UAV and advanced-radar timers moving, and DrawMap
            // reads those timers for its pulse and blink effects.
            _game.GameScreen.HUD.UpdateRadar(gameTime.ElapsedGameTime);

            base.Update(game, gameTime);
        }

        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Begin();
            Rectangle newBackground = new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height);
            // A half-transparent black quad over the whole viewport dims the game behind the menu.
            // It is drawn first so the map and menu text land on top of it.
            spriteBatch.Draw(_game.DummyTexture, newBackground, new Color(0f, 0f, 0f, 0.5f));
            spriteBatch.End();

            DrawMap(spriteBatch, device);

            base.Draw(device, spriteBatch, gameTime);
        }

        private void DrawMap(SpriteBatch spriteBatch, GraphicsDevice device)
        {
            Rectangle screenSafeArea = device.Viewport.TitleSafeArea;
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
            // These are world-space bounds scaled by 0.05: mapMin becomes (-70, -34.49) and mapMax
            // becomes (53.68, 88.84).
            Vector2 mapMin = new Vector2(-1400, -689.8f) * 0.05f;
            Vector2 mapMax = new Vector2(1073.6f, 1776.8f) * 0.05f;


            // The map area starts at x=640 and is 640 - safeArea.Left wide, so its right edge is
            // inset by the same margin as the left safe edge.
            Rectangle MapDrawRect = new Rectangle(640, screenSafeArea.Top, 640 - screenSafeArea.Left, screenSafeArea.Height);
            Rectangle MapAdjustedRect;
            float imageAR = (float)_mapBackground.Width / (float)_mapBackground.Height;
            float MapDrawAR = (float)MapDrawRect.Width / (float)MapDrawRect.Height;

            // The image is letterboxed so it isn't stretched. For an area of 576x648 (AR 0.889)
            // and a 512x512 image (AR 1), the image is wider, so scale = 1.125, height = 576,
            // hDelta = 72, and the map is shifted down 36 pixels.
            if (imageAR > MapDrawAR)
            {
                float scaleFactor = (float)MapDrawRect.Width / (float)_mapBackground.Width;
                int height = (int)(scaleFactor * _mapBackground.Height);
                int hDelta = MapDrawRect.Height - height;

                MapAdjustedRect = new Rectangle(MapDrawRect.Left, (hDelta / 2) + MapDrawRect.Top, MapDrawRect.Width, height);
            }
            else
            {
                float scaleFactor = (float)MapDrawRect.Height / (float)_mapBackground.Height;
                int width = (int)(scaleFactor * _mapBackground.Width);
                int wDelta = MapDrawRect.Width - width;

                MapAdjustedRect = new Rectangle((wDelta / 2) + MapDrawRect.Left, MapDrawRect.Top, width, MapDrawRect.Height);
            }



            Vector2 worldSize = mapMax - mapMin;
            // These are pixels per world unit on each axis. Y is 1 and is never used, because
            // world Z becomes screen Y.
            Vector3 ratio = new Vector3(MapAdjustedRect.Width / worldSize.X, 1f, MapAdjustedRect.Height / worldSize.Y);
            Vector3 pmin = new Vector3(mapMin.X, 0, mapMin.Y);
            spriteBatch.Draw(_mapBackground, MapAdjustedRect, Color.White);
            spriteBatch.End();

            // While the ECM grenade timer hasn't expired, only the bare map is shown.
            if (!_game.GameScreen.HUD.ECMGrenadeTimer.Expired)
                return;

            // Draw other player indicators

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
            
            
            for(int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; i++)
            {
                // The player object is kept in each network gamer's Tag, and gamers with no Player
                // attached yet are skipped.
                Player otherPlayer = _game.CurrentNetworkSession.AllGamers[i].Tag as Player;
                
                if (otherPlayer == null)
                    continue;

                if (otherPlayer.Dead)
                    continue;

                // Full arrows are drawn for teammates (the local player included) and for enemies
                // that advanced radar reveals because they aren't jamming. Every other player can
                // get only an antenna blip, and then the loop moves on.
                if (!((_game.GameScreen.HUD.AdvRadarEnabled && !otherPlayer.UAVJammerEnabled) || otherPlayer.Team == _game.LocalPlayer.Team))
                {
                    if (otherPlayer.drawUAVlocation || (_game.GameScreen.HUD.UAVenabled && !otherPlayer.UAVJammerEnabled))
                    {
                        Vector3 AntennaPos = otherPlayer.UAVLocalPosition;
                        Vector3 antennaDistance = (AntennaPos - pmin) * ratio;
                        Vector2 currentAntennaPosition = new Vector2(antennaDistance.X, antennaDistance.Z) + new Vector2((float)MapAdjustedRect.X, (float)MapAdjustedRect.Y);

                        Color antennaColor;
                        
                        // The blip is fully transparent when no gunfire reveal is active (expired,
                        // or the player has Silencer) and the team-visual reveal has expired too.
                        if ((otherPlayer.gunFiredUAVtimer.Expired || otherPlayer.Perk == Perks.Silencer) && otherPlayer.teamVisualUAVtimer.Expired)
                        {
                            antennaColor = new Color(0, 0, 0, 0);
                        }
                        else
                        {
                            float antennaEffect;

                            // The more recent reveal (the smaller elapsed time) drives the pulse,
                            // and gunfire is ignored under Silencer. The pulse fades from 1 to 0
                            // every 3 seconds; for example, 4.5 s elapsed gives 1 - 1.5/3 = 0.5.
                            if (otherPlayer.Perk != Perks.Silencer && otherPlayer.gunFiredUAVtimer.ElaspedTime < otherPlayer.teamVisualUAVtimer.ElaspedTime)
                            {
                                antennaEffect = 1f - (((float)otherPlayer.gunFiredUAVtimer.ElaspedTime.TotalSeconds) % 3f) / 3f;
                            }
                            else
                            {
                                antennaEffect = 1f - (((float)otherPlayer.teamVisualUAVtimer.ElaspedTime.TotalSeconds) % 3f) / 3f;
                            }

                            antennaColor = new Color(antennaEffect, 0f, 0f, antennaEffect);
                        }
                        
                        
                        if (_game.GameScreen.HUD.UAVenabled && !otherPlayer.UAVJammerEnabled)
                        {
                            // hacked antennas
                            float antennaEffect = 1f - (((float)_game.GameScreen.HUD.UAVTimer.ElaspedTime.TotalSeconds) % 3f) / 3f;
                            Color hackedcolor = new Color(antennaEffect, 0f, 0f, antennaEffect);

                            // The UAV pulse replaces the reveal pulse only when its red channel is
                            // brighter, so the stronger of the two is shown.
                            if (hackedcolor.R > antennaColor.R)
                                antennaColor = hackedcolor;
                        }
                        
                        
                        

                        spriteBatch.Draw(_blipPlayerIndicator, currentAntennaPosition, antennaColor, Angle.Zero,
                                new Vector2(_playerIndicator.Width / 2, _playerIndicator.Height / 2), 1f, SpriteEffects.None, 0f);


                    }
                    continue;
                }



                Vector3 otherPlayerPosition = otherPlayer.LocalPosition;
                // The player's rotation is turned into Euler angles, and the negated yaw becomes
                // the arrow's sprite rotation.
                EulerAngle ang = new EulerAngle(otherPlayer.LocalRotation);
                Angle angle = -ang.Yaw;
                Color otherPlayerColor = Color.Red;

                // Between 42 and 45 seconds of advanced radar, enemy arrows fade out: at 43.5 s,
                // blink = (45 - 43.5)/3 = 0.5.
                if (_game.GameScreen.HUD.AdvRadarTimer.ElaspedTime.TotalSeconds >= 42)
                {
                    float blink = ((45 - (float)_game.GameScreen.HUD.AdvRadarTimer.ElaspedTime.TotalSeconds) / 3);
                    otherPlayerColor = new Color(blink, 0, 0, blink);
                }

                
                Color color = otherPlayer.Team == _game.LocalPlayer.Team ? Color.LimeGreen : otherPlayerColor;

                if (otherPlayer.IsLocal)
                {
                    color = Color.White;
                }
                Vector3 distance = (otherPlayerPosition - pmin) * ratio;
                // Subtracting pmin moves the world origin to the map's top-left corner, the ratio
                // scales the offset to pixels, and the rectangle's offset places the point on
                // screen.
                Vector2 currentPosition = new Vector2(distance.X, distance.Z) + new Vector2((float)MapAdjustedRect.X, (float)MapAdjustedRect.Y);
                spriteBatch.Draw(_playerIndicator, currentPosition, color, angle,
                            new Vector2(_playerIndicator.Width / 2, _playerIndicator.Height / 2), 1f, SpriteEffects.None, 0f);

                

            }

            spriteBatch.End();
        }
    }
}
