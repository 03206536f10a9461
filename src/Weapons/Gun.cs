#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DRARAVAN;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Input;
using DRARAVAN.Text;
using DRARAVAN.Timers;
using DRARAVAN.Drawing.Particles;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

#endregion

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    /// <summary>
    /// The player's gun.
    /// </summary>
    public class GunClass : ModelEntity
    {
        #region Fields

        //constant value used to scale up the motion of the bullet to make it
        //a projectile the player can see.
        protected const float ProjectileSpeedScalar = .5f;

        /// <summary>
        /// Gun's icon.
        /// </summary>
        public Sprite sprite;

        public Sprite HUDsprite;

        /// <summary>
        /// Gun type.
        /// </summary>
        public GunID ID;

        //The unlock rank of the gun
        public RankLevels UnlockRank;

        /// <summary>
        /// Action of avatar when holding this type of gun.
        /// </summary>
        protected PlayerMode _playerMode;

        //Is this an automatic-type gun?
        public bool Automatic;

        //The number the gun's clip refills when reloading.
        public int RoundsPerReload;

        //The number of rounds a clip can hold.
        public int ClipCapacity;

        //The total reserves avaliable (not including those in the clip)
        public int ReserveCapacity;

        //The magnification the gun adds when using the scope
        public float ShoulderMagnification;

        //The timer that keeps track of time between shots. 
        public OneShotTimer FireRateTimer;

        //The total ammo stored by the player.
        public int AmmoCount;

        // The location of the tip of the gun's barrel.
        public Vector3 BarrelTipLocation;

        // In addition to the base class's model, we have a few things for our own
        protected Model _model;

        //sounds played
        protected string _shootCue;
        protected string _reloadSound;

        #region Graphics variables

        #region Animation names

        protected string _upperUsingShoulder = "GunShoulderUse";
        protected string _upperIdleShoulder = "GunShoulderIdle";
        protected string _upperWalkShoulder = "GunShoulderWalk";

        protected string _upperUsing = "GunUse";
        protected string _upperIdle = "GunIdle";
        protected string _upperWalk = "GunWalk";

        public string ShoulderAnim = "GunShoulder";
        public string ReloadAnim = "GunReload";
        public string TakeOutAnim = "GunTakeOut";

        #endregion

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Action of avatar when holding this type of gun.
        /// </summary>
        public PlayerMode PlayerAnimationMode
        {
            get { return _playerMode; }
        }

        /// <summary>
        /// Upperbody action when shootting.
        /// </summary>
        public string UpperUsing(bool shouldering)
        {
            if (shouldering)
            {
                return _upperUsingShoulder;
            }
            else
            {
                return _upperUsing;
            }
        }

        /// <summary>
        /// Upperbody action when idle.
        /// </summary>
        public string UpperIdle(bool shouldering)
        {
            if (shouldering)
            {
                return _upperIdleShoulder;
            }
            else
            {
                return _upperIdle;
            }
        }

        /// <summary>
        /// Upperbody action when walking.
        /// </summary>
        public string UpperWalk(bool shouldering)
        {
            if (shouldering)
            {
                return _upperWalkShoulder;
            }
            else
            {
                return _upperWalk;
            }
        }

        public string UseSound
        {
            get
            {
                return _shootCue;
            }
        }

        public string ReloadSound
        {
            get
            {
                return _reloadSound;
            }
        }

        //the name of the gun
        public string GunName = "";

        //the definition of hte gun
        public string GunDefinition = "";

        //how much damage teh gun does
        public float DamageAmount = .2f;

        //will need to be set for each gun
        public TimeSpan FireRate = TimeSpan.FromSeconds(.1);
        public TimeSpan ReloadTime = TimeSpan.FromSeconds(3);
        public TimeSpan ShoulderTime = TimeSpan.FromSeconds(.5);
        public TimeSpan RaiseTime = TimeSpan.FromSeconds(1);
        public TimeSpan DropTime = TimeSpan.FromSeconds(1);

        //how much the shooter recoils
        public Angle Recoil = Angle.FromDegrees(3.0f);

        //how many shots each bullet fires.
        public int ShotsPerFire = 1;

        //how accurate the gun is shouldered
        public Angle ShoulderedMinAccuracy = Angle.FromDegrees(3);
        public Angle ShoulderedMaxAccuracy = Angle.FromDegrees(3);

        //how accurate the gun is not shouldered
        public Angle MinInnaccuracy = Angle.FromDegrees(5);
        public Angle MaxInnaccuracy = Angle.FromDegrees(10);

        //how fast the gun re-accumulates innaccuracy.
        public float InnaccuracySpeed = 5;

        //how fast the bullet of teh gun moves. If this is 0, then the bullet is instant.
        public float ProjectileSpeed = 1000;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new gun from the specified model.
        /// </summary>
        /// <param name="gunModel">The model for the gun.</param>
        public GunClass(Model gunModel)
            : base(gunModel)
        {
            _model = gunModel;
            // Every gun model must contain a bone named BarrelTip. Transforming the origin by that
            // bone's transform gives the tip position.
            ModelBone bone = Model.Bones["BarrelTip"];
            BarrelTipLocation = Vector3.Transform(Vector3.Zero, bone.Transform);
        }

        /// <summary>
        /// Returns the upgrade string for this gun, only returns valid if EnsureUnlocked(rank) returns false
        /// </summary>
        /// <returns></returns>
        public string UnlockString()
        {
            // Resetting the length reuses the shared builder's buffer instead of allocating a new
            // one on each call.
            builder.Length = 0;
            builder.Append("Unlock At: \n");
            // Ranks are shown one-based, so UnlockRank 0 displays as 1.
            builder.Concat((int)UnlockRank + 1);
            builder.Append(" - ");
            builder.Append(RankManager.RankString(UnlockRank));
            return builder.ToString();
        }


        /// <summary>
        /// Get gun by common gun ID
        /// </summary>
        public static GunClass GetGunType(GunID id)
        {
            // The dictionary indexer throws KeyNotFoundException for an ID that Initialize has not
            // registered.
            return AllGuns[id];
        }

        /// <summary>
        /// Must run before GetGunType is used, including when shot messages are received. It
        /// registers exactly one shared instance per GunID.
        /// </summary>
        public static void Initialize()
        {
            AllGuns[GunID.AssaultRifle] = new AutomaticGun(GunID.AssaultRifle, AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Weapons\AK"));
            AllGuns[GunID.Pistol] = new SingleShotGun(GunID.Pistol, AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Weapons\Colt"));
            AllGuns[GunID.Shotgun] = new Shotgun(GunID.Shotgun, AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Weapons\PumpShotgun"));
            AllGuns[GunID.Sniper] = new Sniper(GunID.Sniper, AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Weapons\BoltRifle"));
            AllGuns[GunID.LightMachineGun] = new AutomaticGun(GunID.LightMachineGun, AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Weapons\LMG"));
            AllGuns[GunID.SMG] = new AutomaticGun(GunID.SMG, AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Weapons\M11"));
        }

        /// <summary>
        /// Refills clips and adds ammo to the max.
        /// </summary>
        public void RechargeAmmo()
        {
            // A perk doubles either the clip or the reserve, never both. For the pistol (7/35),
            // ClipSize gives 14 and 35, Ammo gives 7 and 70.
            if (AvatarLaserWars2Game.Instance.LocalPlayer.Perk == Perks.ClipSize)
            {
                RoundsInClip = ClipCapacity * 2;
                AmmoCount = ReserveCapacity;
            }
            else if (AvatarLaserWars2Game.Instance.LocalPlayer.Perk == Perks.Ammo)
            {
                RoundsInClip = ClipCapacity;
                AmmoCount = ReserveCapacity * 2;
            }
            else
            {
                RoundsInClip = ClipCapacity;
                AmmoCount = ReserveCapacity;
            }
        }


        #endregion

        /// <summary>
        /// Moves more rounds from the AmmoCount to the RoundsInClip. 
        /// Does not necisarily refill the clip.
        /// </summary>
        /// <returns>True if the clip has more room and the gun has more ammo in reserve.</returns>
        public bool Reload()
        {
            //find how many rounds to take
            int capacity = ClipCapacity;

            //process perk
            if (AvatarLaserWars2Game.Instance.LocalPlayer.Perk == Perks.ClipSize)
            {
                // This matches the doubling in RechargeAmmo and ProcessInput, so all three agree
                // on the full clip size.
                capacity *= 2;
            }

            //get the amount needed to fill the clip
            int roundsToTake = capacity - RoundsInClip;

            //for shotguns, don't refill whole clip
            if (this is Shotgun)
            {
                // A shotgun loads at most RoundsPerReload per call, so a full refill takes
                // repeated Reload calls while it returns true.
                if (roundsToTake > RoundsPerReload)
                    roundsToTake = RoundsPerReload;
            }

            //make sure the amount needed isn't more than the gun has in reserve
            if (roundsToTake > AmmoCount)
                roundsToTake = AmmoCount;

            //reload
            RoundsInClip += roundsToTake;
            AmmoCount -= roundsToTake;

            // True means another call would still move rounds into the clip.
            return (RoundsInClip < capacity && AmmoCount > 0);
        }

        #region Logic

        public void ProcessInput(InGameHUD hud, ALW2ControllerMapping controller)
        {
            // Shouldering is blocked while switching guns or reloading.
            hud.LocalPlayer.Shouldering = controller.Shoulder.Held
                && !hud.LocalPlayer.SwitchGuns
                && !hud.LocalPlayer.Reloading;

            // if the clip is not full, and we've got more ammo left and not reloading...
            int localCap = ClipCapacity;
            if (AvatarLaserWars2Game.Instance.LocalPlayer.Perk == Perks.ClipSize)
            {
                localCap *= 2;
            }

            // This is computed before any shot this frame, so the auto-reload below uses pre-shot
            // counts.
            bool needToReload = (RoundsInClip < localCap && AmmoCount > 0);

            // gunReleased is only updated on a reload press. It records whether the trigger was up
            // at that moment, which gates the cancel below.
            if (needToReload // only reload if we need to reload
                && controller.Reload.Pressed // and we pressed reload
                )
            {
                //defosit weat to release the gun
                gunReleased = !controller.Shoot.Held;
                if (!hud.LocalPlayer.Reloading)
                {
                    hud.LocalPlayer.Reloading = true;
                    // SendStateMessage is raised whenever Reloading changes so the state is
                    // broadcast.
                    AvatarLaserWars2Game.Instance.SendStateMessage = true;
                }
            }

            //if we release gun, no longer reloading.
            if (gunReleased && controller.Shoot.Pressed && hud.LocalPlayer.Reloading)
            {
                // A fresh trigger press cancels a reload begun with the trigger up.
                hud.LocalPlayer.Reloading = false;
                AvatarLaserWars2Game.Instance.SendStateMessage = true;
            }

            // if we're not reloading and the fire timer has expired...
            if (!hud.LocalPlayer.Reloading && FireRateTimer.Expired
                && !hud.LocalPlayer.SwitchGuns)
            {
                // Automatic guns keep firing while the trigger is held; others need a new press
                // for each shot.
                if ((controller.Shoot.Held && Automatic) || controller.Shoot.Pressed)
                {
                    // if we've got ammo in the clip...
                    if (RoundsInClip > 0)
                    {
                        // These are snapshots, so a state message goes out only if Reloading or
                        // UsingGun actually changed.
                        bool reload = hud.LocalPlayer.Reloading;
                        bool use = hud.LocalPlayer.UsingGun;
                        hud.LocalPlayer.Reloading = false;

                        //shoot the gun
                        Shoot(hud);

                        // reset the timer.
                        FireRateTimer.Reset();

                        // remove ammo from the clip.
                        RoundsInClip--;

                        //tell the hud we are using our gun
                        hud.LocalPlayer.UsingGun = true;

                        //apply recoil
                        hud.LocalPlayer.ApplyRecoil(Recoil);

                        // Emptying the clip starts a reload at once when reserve ammo remains.
                        if (RoundsInClip <= 0) // if clip is empty...
                        {
                            if (needToReload) // only reload if we have ammo to reload
                            {
                                // Start reloading
                                hud.LocalPlayer.Reloading = true;
                            }
                        }

                        if (reload != hud.LocalPlayer.Reloading ||
                            use != hud.LocalPlayer.UsingGun)
                        {
                            AvatarLaserWars2Game.Instance.SendStateMessage = true;
                        }
                        // Returning skips the reset below, so UsingGun stays true on the frame a
                        // shot is fired.
                        return;
                    }
                    else
                    {
                        // Pulling the trigger on an empty clip starts a reload if reserve ammo
                        // exists.
                        if (needToReload)
                        {
                            hud.LocalPlayer.Reloading = true;
                            AvatarLaserWars2Game.Instance.SendStateMessage = true;
                        }
                    }
                }

            }
            // Any frame without a shot clears UsingGun.
            hud.LocalPlayer.UsingGun = false;


        }

        public void Update(GameTime gameTime)
        {
            // ProcessInput only checks Expired, so fire rate depends on this being called every
            // frame.
            FireRateTimer.Update(gameTime.ElapsedGameTime);
        }

        /// <summary>
        /// These are empty hooks that subclasses override to count stats.
        /// </summary>
        public virtual void HitPlayer()
        {
        }
        public virtual void KilledPlayer()
        {
        }
        public virtual void CausedDeath()
        {
        }

        public virtual void Shoot(InGameHUD hud)
        {
            Angle innaccuracy;
            if (hud.LocalPlayer.Shouldering)
            {
                // Spread interpolates from min to max by InnaccuracyMultiplier. Pistol shouldered
                // at 0.5 gives 0.625 + 0.5 × 0.625 = 0.9375°.
                innaccuracy = ShoulderedMinAccuracy +
                    hud.InnaccuracyMultiplier * (ShoulderedMaxAccuracy - ShoulderedMinAccuracy);
            }
            else
            {
                // Unshouldered spread is also scaled by CrosshairSizeMultiplier. Pistol at
                // multiplier 1 and crosshair 2 gives 2.5 × 2 = 5°.
                innaccuracy = MinInnaccuracy * hud.CrosshairSizeMultiplier +
                    hud.InnaccuracyMultiplier * (MaxInnaccuracy * hud.CrosshairSizeMultiplier - MinInnaccuracy * hud.CrosshairSizeMultiplier);
            }

            int bounces = 0;
            // While ReflectShotsTimer runs, each shot is sent with 3 bounces.
            if (!hud.ReflectShotsTimer.Expired) bounces += 3;

            GunShotMessage.Send((LocalNetworkGamer)hud.LocalPlayer.Gamer, hud.GetShootingTarget(innaccuracy), bounces);
            // A multiplier of 1 selects the top of the spread range for the next shot unless it is
            // lowered in between.
            hud.InnaccuracyMultiplier = 1;
        }

        #endregion

        /// <summary>
        /// One instance per GunID, so clip, reserve and fire timer are shared by everything that
        /// looks up that ID.
        /// </summary>
        protected static Dictionary<GunID, GunClass> AllGuns = new Dictionary<GunID, GunClass>();

        public static Vector3 BulletSaftyOffset = new Vector3(.5f, 0, 0);

        public GunEntity CreateEntity(bool useEnvMap)
        {
            // Each entity wraps the same shared model in a new GunEntity.
            return new GunEntity(_model, useEnvMap);
        }

        //how many rounds are in the current clip.
        private int _roundsInClip;
        public int RoundsInClip
        {
            get { return _roundsInClip; }
            set { _roundsInClip = value; }
        }

        //used to force the gun to be relased before reloading.
        private bool gunReleased = false;

        private StringBuilder builder = new StringBuilder();
    }
}
