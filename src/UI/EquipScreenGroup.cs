/*
 * Shows the local player's avatar on the equip screen, idling with its gun and acting out equip
 * choices. The constructor pushes the EquipScreen and a SceneScreen that holds the avatar and a
 * camera aimed at a head marker. Each Update advances random timers that toggle walking,
 * shouldering and reloading. It watches the equip screen's selected index so that a gun switch or
 * grenade throw starts only after a selection has been held for a second. The flags Reloading,
 * SwitchGuns and Shouldering request actions, while currentAnimState records what the upper-body
 * channel is actually playing, and new actions start only from Unshouldered.
 */
using System;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.Avatars;
using Microsoft.Xna.Framework;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class EquipScreenGroup : ScreenGroup
    {
        private Avatar Avatar;
        private AvatarLaserWars2Game _game;

        /// <summary>
        /// Hand bone entities: guns are attached under the right hand and grenades under the left.
        /// </summary>
        private Entity RightHand;
        private Entity LeftHand;
        GunEntity gunInHand;

        EquipScreen equipScreen;

        /// <summary>
        /// During a switch, PreviousGun is lowered with its take-out animation reversed, then
        /// CurrentGun is attached and raised.
        /// </summary>
        GunClass PreviousGun, CurrentGun;
        bool Shouldering;
        bool Reloading;
        bool SwitchGuns = false;
        bool _isMoveing = false;
        int PreviousSelection;

        bool usingAnimationPlaying = false;
        bool PlayGrenadeAnim = false;

        /// <summary>
        /// Unshouldered is the resting state; reload, switch-drop and shouldering each begin only
        /// from it.
        /// </summary>
        AnimationState currentAnimState = AnimationState.Unshouldered;
        enum AnimationState
        {
            Unshouldered,
            Shouldering,
            UnShouldering,
            Shouldered,
            Reloading,
            Raising,
            Dropping
        };

        /// <summary>
        /// Measures how long the equip selection has stayed unchanged; a switch or throw waits for
        /// it to expire.
        /// </summary>
        Timers.OneShotTimer SwitchGunTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(1));
        bool GrenadeThrown = false;
        public bool ShoulderedAnimationPlaying {get {return currentAnimState == AnimationState.Shouldered;}}

        /// <summary>
        /// These timers are never reset; on expiry each is replaced with a new one of random
        /// length.
        /// </summary>
        DRARAVAN.Timers.OneShotTimer PlayerMovingTimer, ShoulderTimer, NextReloadTimer;
        /// <summary>
        /// Number of reload animations still to play in the current reload; a shotgun plays one per
        /// round in the clip.
        /// </summary>
        int ReloadsLeft = 1;

        Random rand = new Random();

        public EquipScreenGroup(AvatarLaserWars2Game game)
            : base(false)
        {
            _game = game;

            // Advanced by its full second so the hold already counts as expired and the first
            // Update can act on the starting selection.
            this.SwitchGunTimer.Update(TimeSpan.FromSeconds(1.0));

            equipScreen = new EquipScreen(game);
            base.PushScreen(equipScreen);

            // Index 1 is the gun that selection 0 (primary) requests in Update, so the avatar
            // starts holding it.
            CurrentGun = game.GameScreen.HUD.PlayersGuns[1];

            SceneScreen sceneScreen = new SceneScreen(false, true);
            base.PushScreen(sceneScreen);

            Scene scene = new Scene();

            Avatar = new Avatar(_game._myAvatarDescription);
            // Turns the avatar 35 degrees about the down axis so the camera behind it sees it at
            // an angle.
            Avatar.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Down, Angle.FromDegrees(35).Radians);

            // Invisible marker 0.75 above the avatar's origin, used only as the camera's look-at
            // target.
            Entity Head = new Entity();
            Avatar.Children.Add(Head);
            Head.LocalPosition = new Vector3(0, 0.75f, 0);

            scene.Children.Add(Avatar);

            LookAtCamera cam = new LookAtCamera();
            scene.Children.Add(cam);
            cam.LookAtEntity = Head;
            cam.LocalPosition = new Vector3(0, 1.25f, -2.0f);

            CameraView view = new CameraView(null, cam);

            sceneScreen.Views.Add(view);

            sceneScreen.Scenes.Add(scene);

            // rand.Next(5, 15) excludes its upper bound, so each first delay is a whole number of
            // seconds from 5 to 14.
            PlayerMovingTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(rand.Next(5, 15)));
            ShoulderTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(rand.Next(5, 15)));
            NextReloadTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(rand.Next(5, 15)));
            
            Avatar.Animations.Play("Stand", (int)Player.AnimChannels.Lower, TimeSpan.Zero);
            Avatar.Animations.Play("IdleHead", (int)Player.AnimChannels.Head, TimeSpan.Zero); //get to default animation ready
            RightHand = Avatar.GetAvatarPart(AvatarBone.HandRight);
            LeftHand = Avatar.GetAvatarPart(AvatarBone.HandLeft);
            // Clearing first leaves the new gun as the hand's only child.
            RightHand.Children.Clear();
            gunInHand = CurrentGun.CreateEntity(false);
            RightHand.Children.Add(gunInHand);
            Avatar.Animations.Play(CurrentGun.UpperIdle(false), (int)Player.AnimChannels.Upper, TimeSpan.Zero);
        }


        /// <summary>
        /// Example: a shotgun with RoundsInClip 6 starts at 6 and plays six reload animations
        /// before Reloading turns false; other guns play one.
        /// </summary>
        void FinishReload()
        {
            ReloadsLeft--;
            Reloading = ReloadsLeft > 0;
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            //turn off when not in use
            if (_game.GameScreen._uiGroup.CurrentScreen is EquipScreenGroup)
                Avatar.Visible = true;
            else
                Avatar.Visible = false;

            // HuePercentage maps onto the colour wheel: 0.5 gives a hue of 180 degrees at full
            // saturation and value.
            gunInHand.EmissiveColor = ColorF.FromHSV(Angle.FromDegrees(360 * _game.PlayerStats.HuePercentage), 1, 1);

            PlayerMovingTimer.Update(gameTime.ElapsedGameTime);
            ShoulderTimer.Update(gameTime.ElapsedGameTime);
            NextReloadTimer.Update(gameTime.ElapsedGameTime);

            // A reload is not started during a gun switch, but the timer is still renewed, so that
            // reload is skipped until the next expiry 10 to 19 seconds later.
            if (NextReloadTimer.Expired)
            {
                if (!SwitchGuns)
                {
                    Reloading = true;
                    ReloadsLeft = CurrentGun is Shotgun ? CurrentGun.RoundsInClip : 1;
                }

                NextReloadTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(rand.Next(10, 20)));
            }
            // Shoulder poses last 3 to 6 seconds and rests last 5 to 14. If a reload or switch
            // blocks shouldering, the expired timer is kept, so the request is retried every frame
            // until it can start.
            if (ShoulderTimer.Expired)
            {
                if (Shouldering)
                {
                    Shouldering = false;
                    ShoulderTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(rand.Next(5, 15)));
                }
                else
                {
                    if (!Reloading && !SwitchGuns)
                    {
                        Shouldering = true;
                        ShoulderTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(rand.Next(3, 7)));
                    }
                }
            }
            // Walking and standing alternate, each lasting 5 to 14 seconds.
            if (PlayerMovingTimer.Expired)
            {
                _isMoveing = !_isMoveing;
                PlayerMovingTimer = new Timers.OneShotTimer(TimeSpan.FromSeconds(rand.Next(5, 15)));
            }

            // A change of selection restarts the hold timer and re-arms the grenade throw; an
            // unchanged selection lets the hold accumulate.
            if (PreviousSelection != equipScreen.selectedIndex)
            {
                SwitchGunTimer.Reset();
                GrenadeThrown = false;
            }
            else
            {
                SwitchGunTimer.Update(gameTime.ElapsedGameTime);
            }
            PreviousSelection = equipScreen.selectedIndex;
            

            // Selection 2 shows the lethal grenade and 3 the tactical one. GrenadeThrown is set
            // even when a switch or reload blocks the throw, so a blocked throw is not retried
            // until the selection changes.
            if (equipScreen.selectedIndex == 2 || equipScreen.selectedIndex == 3) //grenade throwing
            {
                if (SwitchGunTimer.Expired && !GrenadeThrown )
                {
                    GrenadeThrown = true;
                    if (!SwitchGuns)
                    {
                        if (!Reloading)
                        {
                            if (!PlayGrenadeAnim)
                            {
                                PlayGrenadeAnim = true;

                                Grenade g = Grenade.Create(_game.LocalPlayer, equipScreen.selectedIndex == 2 ? _game.PlayerStats.LethalGrenade : _game.PlayerStats.TacticalGrenade);
                                g.InHand = true;


                                LeftHand.Children.Add(g);
                                // Scaled up three times and given zero velocity so it stays fixed
                                // in the hand for display.
                                g.LocalScale = new Vector3(3, 3, 3);
                                g.GrenadePhysics.LocalVelocity = Vector3.Zero;
                            }
                        }
                    }
                }
            }

            if (equipScreen.selectedIndex == 0) //Primary Weapon
            {
                // Comparing against the requested gun stops the switch from triggering again once
                // it has begun, and a running reload defers it.
                if (SwitchGunTimer.Expired && !Reloading && CurrentGun != _game.GameScreen.HUD.PlayersGuns[1])
                {
                    PreviousGun = CurrentGun;
                    CurrentGun = _game.GameScreen.HUD.PlayersGuns[1];
                    Shouldering = false;
                    SwitchGuns = true;

                }
            }

            else if (equipScreen.selectedIndex == 1) //Secondary Weapon
            {
                if (SwitchGunTimer.Expired && !Reloading && CurrentGun != _game.GameScreen.HUD.PlayersGuns[0])
                {
                    PreviousGun = CurrentGun;
                    CurrentGun = _game.GameScreen.HUD.PlayersGuns[0];
                    Shouldering = false;
                    SwitchGuns = true;

                }
                
            }


            // A requested throw starts only on an empty left-arm channel. Whatever plays there is
            // forced not to loop, and ClearAnimation is called when it finishes. After a throw,
            // the grenade is then removed from the hand and Grenade_Reset plays; when that
            // finishes, the channel is cleared again with PlayGrenadeAnim already false.
            if (PlayGrenadeAnim && Avatar.Animations[(int)Player.AnimChannels.LeftArm] == null)
            {
                
                Avatar.Animations.Play("Grenade_Throw", (int)Player.AnimChannels.LeftArm, TimeSpan.Zero);
            }
            else if (Avatar.Animations[(int)Player.AnimChannels.LeftArm] != null)
            {
                Avatar.Animations[(int)Player.AnimChannels.LeftArm].Looping = false;
                if (Avatar.Animations[(int)Player.AnimChannels.LeftArm].Finished)
                {
                    Avatar.Animations.ClearAnimation(6, TimeSpan.Zero);
                    if (PlayGrenadeAnim)
                    {
                        LeftHand.Children.Clear();
                        Avatar.Animations.Play("Grenade_Reset", (int)Player.AnimChannels.LeftArm, TimeSpan.Zero);
                        PlayGrenadeAnim = false;
                    }
                }
            }
            // When a reload animation ends, the state returns to Unshouldered. If ReloadsLeft is
            // still above zero, the block below starts the next reload in the same frame.
            if (currentAnimState == AnimationState.Reloading)
            {
                if (Avatar.Animations[(int)Player.AnimChannels.Upper].Finished)
                {
                    currentAnimState = AnimationState.Unshouldered;
                    FinishReload();
                }
            }
            if (Reloading)
            {
                if (currentAnimState == AnimationState.Unshouldered)
                {
                    if (!usingAnimationPlaying)
                    {
                        if (CurrentGun.ReloadAnim != null)
                        {

                            currentAnimState = AnimationState.Reloading;
                            AnimationPlayer player = Avatar.Animations.Play(CurrentGun.ReloadAnim, (int)Player.AnimChannels.Upper, TimeSpan.FromSeconds(.25));
                            var reloadTime = (float)CurrentGun.ReloadTime.TotalSeconds;

                            if (_game.LocalPlayer.Perk == Perks.SleightOfHand)
                            {
                                reloadTime /= 2;
                            }
                            // Speed fits the clip to the reload time: a 2-second clip with
                            // ReloadTime 1 s plays at speed 2, or at speed 4 with SleightOfHand
                            // halving the time to 0.5 s.
                            player.Speed = (float)(player.Duration.TotalSeconds / reloadTime);
                        }
                    }
                }
            }
            else
            {
                if (currentAnimState == AnimationState.Reloading)
                {
                    currentAnimState = AnimationState.Unshouldered;
                }
            }
            // A switch runs Dropping, then Raising, then Unshouldered. Dropping plays the old
            // gun's take-out animation reversed, fitted to DropTime. When it ends, the gun entity
            // is swapped and the new take-out plays forward, fitted to RaiseTime. If the gun was
            // shouldered, the unshoulder block below runs first and the drop starts after it
            // finishes.
            if (SwitchGuns)
            {
                if (currentAnimState == AnimationState.Reloading)
                {
                    currentAnimState = AnimationState.Dropping;
                    AnimationPlayer player = Avatar.Animations.Play(PreviousGun.TakeOutAnim, (int)Player.AnimChannels.Upper, TimeSpan.FromSeconds(.25));
                    player.Reversed = true;

                    var dropTime = (float)PreviousGun.DropTime.TotalSeconds;
                    player.Speed = (float)(player.Duration.TotalSeconds / dropTime);
                }

                else if (currentAnimState == AnimationState.Unshouldered)
                {
                    if (!usingAnimationPlaying)
                    {
                        currentAnimState = AnimationState.Dropping;
                        AnimationPlayer player = Avatar.Animations.Play(PreviousGun.TakeOutAnim, (int)Player.AnimChannels.Upper, TimeSpan.FromSeconds(.25));
                        player.Reversed = true;

                        var dropTime = (float)PreviousGun.DropTime.TotalSeconds;
                        player.Speed = (float)(player.Duration.TotalSeconds / dropTime);
                    }
                }
                else if (currentAnimState == AnimationState.Dropping)
                {
                    if (Avatar.Animations[(int)Player.AnimChannels.Upper].Finished)
                    {
                        // The gun model is replaced only after the lowering animation ends, so the
                        // old gun stays in hand while it drops.
                        RightHand.Children.Clear();
                        gunInHand = CurrentGun.CreateEntity(false);
                        RightHand.Children.Add(gunInHand);
                        currentAnimState = AnimationState.Raising;
                        AnimationPlayer player = Avatar.Animations.Play(CurrentGun.TakeOutAnim, (int)Player.AnimChannels.Upper, TimeSpan.FromSeconds(.25));
                        var raiseTime = (float)CurrentGun.RaiseTime.TotalSeconds;
                        player.Speed = (float)(player.Duration.TotalSeconds / raiseTime);
                    }
                }
                else if (currentAnimState == AnimationState.Raising)
                {
                    if (Avatar.Animations[(int)Player.AnimChannels.Upper].Finished)
                    {
                        currentAnimState = AnimationState.Unshouldered;
                        SwitchGuns = false;
                    }
                }
            }
            // Shouldering starts only from rest; QuickDraw halves ShoulderTime, so a 0.5-second
            // shoulder plays at twice the speed that fits 1 second.
            if (Shouldering)
            {
                if (currentAnimState == AnimationState.Unshouldered)
                {
                    currentAnimState = AnimationState.Shouldering;
                    var player = Avatar.Animations.Play(CurrentGun.ShoulderAnim, (int)Player.AnimChannels.Upper, TimeSpan.FromSeconds(.25));
                    var shoulderTime = (float)CurrentGun.ShoulderTime.TotalSeconds;
                    if (_game.LocalPlayer.Perk == Perks.QuickDraw)
                    {
                        shoulderTime /= 2;
                    }
                    player.Speed = (float)(player.Duration.TotalSeconds / shoulderTime);
                }
            }
            if(!Shouldering)
            {
                if (currentAnimState == AnimationState.Shouldered)
                {
                    // Unshouldering replays the shoulder animation reversed at the same fitted
                    // speed.
                    currentAnimState = AnimationState.UnShouldering;
                    var player = Avatar.Animations.Play(CurrentGun.ShoulderAnim, (int)Player.AnimChannels.Upper, TimeSpan.FromSeconds(.25));
                    player.Reversed = true;
                    var shoulderTime = (float)CurrentGun.ShoulderTime.TotalSeconds;
                    if (_game.LocalPlayer.Perk == Perks.QuickDraw)
                    {
                        shoulderTime/= 2;
                    }
                    player.Speed = (float)(player.Duration.TotalSeconds / shoulderTime);
                }
            }

            // Shouldering and UnShouldering are transitional and settle into Shouldered or
            // Unshouldered when the upper-channel animation finishes.
            if (currentAnimState == AnimationState.Shouldering)
            {
                if (Avatar.Animations[(int)Player.AnimChannels.Upper].Finished)
                {
                    currentAnimState = AnimationState.Shouldered;
                }
            }
            if (currentAnimState == AnimationState.UnShouldering)
            {
                if (Avatar.Animations[(int)Player.AnimChannels.Upper].Finished)
                {
                    currentAnimState = AnimationState.Unshouldered;
                }
            }

            // In a resting state, the upper body loops the walk or idle clip that matches the
            // shoulder flag. The name check replays it only when it differs, so the loop is not
            // restarted every frame.
            if (!Reloading)
            {
                if (currentAnimState == AnimationState.Unshouldered || currentAnimState == AnimationState.Shouldered)
                {

                    if (_isMoveing)
                    {
                        if (Avatar.Animations[(int)Player.AnimChannels.Upper] == null || Avatar.Animations[(int)Player.AnimChannels.Upper].Name != CurrentGun.UpperWalk(Shouldering))
                            Avatar.Animations.Play(CurrentGun.UpperWalk(Shouldering), (int)Player.AnimChannels.Upper, TimeSpan.Zero);
                    }
                    else
                    {
                        if (Avatar.Animations[(int)Player.AnimChannels.Upper] == null || Avatar.Animations[(int)Player.AnimChannels.Upper].Name != CurrentGun.UpperIdle(Shouldering))
                            Avatar.Animations.Play(CurrentGun.UpperIdle(Shouldering), (int)Player.AnimChannels.Upper, TimeSpan.Zero);
                    }
                }
            }

            // The lower body follows the walking toggle independently of the upper-body state,
            // blending over a quarter second and switching only when the clip name changes.
            if (_isMoveing)
            {
                if (Avatar.Animations[(int)Player.AnimChannels.Lower] == null || Avatar.Animations[(int)Player.AnimChannels.Lower].Name != "Walk")
                    Avatar.Animations.Play("Walk", (int)Player.AnimChannels.Lower, TimeSpan.FromSeconds(.25));
            }
            else
            {
                if (Avatar.Animations[(int)Player.AnimChannels.Lower] == null || Avatar.Animations[(int)Player.AnimChannels.Lower].Name != "Stand")
                    Avatar.Animations.Play("Stand", (int)Player.AnimChannels.Lower, TimeSpan.FromSeconds(.25));
            }


            
            base.Update(game, gameTime);
        }
    }

}
