using System;

namespace DRARAVAN.AvatarLaserWars2
{
    #region Teams

    /// <summary>
    /// Teams to assign players
    /// </summary>
    public enum Team
    {
        /// <summary>
        /// One is 0, so an unset Team field reads as One.
        /// </summary>
        One,
        Two,
    }

    #endregion

    #region Weapons
    namespace Weapons
    {
        /// <summary>
        /// Available gun types
        /// </summary>
        public enum GunID
        {
            /// <summary>
            /// Values 0 to 5 line up with the first six members of Net.AllWeaponTypes. Reordering
            /// either list breaks that match.
            /// </summary>
            AssaultRifle,
            Pistol,
            Shotgun,
            Sniper,
            SMG,
            LightMachineGun,
        }
    }

    namespace Weapons.Grenades
    {
        /// <summary>
        /// Available grenade types
        /// </summary>
        public enum GrenadeTypes
        {
            /// <summary>
            /// Normal bounces
            /// </summary>
            Normal,

            /// <summary>
            /// Sticks to objects
            /// </summary>
            Sticky,

            /// <summary>
            /// Zero gravity
            /// </summary>
            ZeroGrav,

            /// <summary>
            /// Flash grenade
            /// </summary>
            Flash,

            /// <summary>
            /// Smoke grenade
            /// </summary>
            Smoke,

            /// <summary>
            /// Concussion grenade
            /// </summary>
            Concussion,

            /// <summary>
            /// Spawn grenade
            /// </summary>
            Spawn,

            /// <summary>
            /// ECM Grenade = jammer
            /// </summary>
            ECM,

            /// <summary>
            /// None is 8 and comes after the eight real types, so those keep 0 to 7. Count is 9 and
            /// includes None.
            /// </summary>
            None,
            /// <summary>
            /// Count only equals the member total while it stays last. Add new types above None.
            /// </summary>
            Count,
        }
    }

    #endregion

    #region KillStreaks
    /// <summary>
    /// The available kill streaks
    /// </summary>
    public enum KillStreaks
    {
        Ammo,
        UAV,
        RunFaster,
        Teleport,
        Armor,
        TeamAmmo,
        OpticCamo,
        CounterUAV,
        Shield,
        TeamArmor,
        ReflectShots,
        AdvancedUAV,
        MicroGrav,

        /// <summary>
        /// Count is 13, one per kill streak above it. It only holds while it stays last.
        /// </summary>
        Count,
    }
    #endregion

    #region GameState
    /// <summary>
    /// The current state of the game
    /// </summary>
    public enum GameState
    {
        /// <summary>
        /// InMenus is 0, so it is the default state.
        /// </summary>
        InMenus,
        Review,
        Playing,
        ReadyToRespawn,
    }
    #endregion

    #region Perks
    /// <summary>
    /// Available perks
    /// </summary>
    public enum Perks
    {
        SleightOfHand,
        Silencer,
        Recon,
        SteadyAim,
        BlindEye,
        QuickDraw,
        Marksman,
        Stalker,
        Hardline,
        BlastShield,
        ExtremeConditioning,
        Ammo,
        Grenades,
        ClipSize,

        /// <summary>
        /// None is 14, after the fourteen perks. Count is 15 and includes None.
        /// </summary>
        None,
        Count,
    }
    #endregion

    #region Network Gun fire state
    namespace Net
    {
        /// <summary>
        /// The possible gun types
        /// </summary>
        public enum AllWeaponTypes
        {
            /// <summary>
            /// The first six members match GunID in name and order (0 to 5). Melee (6) and Grenade
            /// (7) have no GunID member.
            /// </summary>
            AssaultRifle,
            Pistol,
            Shotgun,
            Sniper,
            SMG,
            LightMachineGun,
            Melee,
            Grenade,
        }

        /// <summary>
        /// The data state for a grenade
        /// </summary>
        public enum GrenadeState
        {
            Create,
            Explode,
        }
    }
    #endregion

    #region UI Enums
    namespace UI
    {
        /// <summary>
        /// In game menu select items
        /// </summary>
        public enum InGameMenuItems
        {
            Return,
            Purchase,
            Controls,
            Settings,
            Invite,
            Quit,
        }

        /// <summary>
        /// Main menu select items
        /// </summary>
        public enum MainMenuItems
        {
            PlayOnline,
            PlayLocally,
            Purchase,
            Redeem,
            Options,
            Quit,
            Awards,
            HighScores,
        }

        /// <summary>
        /// Options menu items
        /// </summary>
        public enum OptionsMenuItems
        {
            Controls,
            Settings,
            MainMenu,
            Credits,
        }

        /// <summary>
        /// Progress callback
        /// </summary>
        public delegate bool ProgressCallback();
    }

    /// <summary>
    /// Player mode
    /// </summary>
    public enum PlayerMode
    {
        /// <summary>
        /// Gun is 0, the default value.
        /// </summary>
        Gun = 0,
    }

    /// <summary>
    /// Rank levels
    /// </summary>
    public enum RankLevels
    {
        /// <summary>
        /// Values are implicit, so inserting a rank shifts every rank after it. Count is 35, one
        /// per rank above it.
        /// </summary>
        Private,
        PrivateFirstClass,
        Corporal,
        Sergeant,
        StaffSergeant,
        SergeantFirstClass,
        MasterSergeant,
        MasterSergeant2,
        FirstSergeant,
        FirstSergeant2,
        SergeantMajor,
        SergeantMajor2,
        CommandSergeantMajor,
        CommandSergeantMajor2,
        SecondLieutenant,
        SecondLieutenant2,
        FirstLieutenant,
        FirstLieutenant2,
        Captain,
        Captain2,
        Major,
        Major2,
        LieutenantColonel,
        LieutenantColonel2,
        Colonel,
        Colonel2,
        BrigadierGeneral,
        BrigadierGeneral2,
        MajorGeneral,
        MajorGeneral2,
        LieutenantGeneral,
        LieutenantGeneral2,
        General,
        General2,
        Commander,

        Count
    }

    /// <summary>
    /// Promotional ids that are paired with purchasing
    /// </summary>
    public enum PromoCodeIds
    {
        UnlockAll,
        AllPerks,
        AllKillstreaks,
        AllGuns,
        AllGrenades,
        SMG,
        LMG,
        Sniper,
        Shotgun,
        Sticky,
        ZeroG,
        Spawn,
        Smoke,
        Flash,
        Concussion,
        ECM,

        /// <summary>
        /// PromoCodeCount is 16, one per code above it, while it stays last.
        /// </summary>
        PromoCodeCount,
    }
    #endregion

    #region Achievements
    namespace Achievements
    {
        /// <summary>
        /// Achievement IDs
        /// </summary>
        public enum AchievementID
        {
            /// <summary>
            /// IDs are implicit and sequential, so inserting one renumbers every later ID.
            /// AchievementCount is 36 and only holds while it stays last.
            /// </summary>
            PlayTime1,
            PlayTime10,
            PlayTime100,

            TotalKills1,
            TotalKills10,
            TotalKills100,
            TotalKills1000,

            GrenadeKills1,
            SingleGrenadeKills3,

            MeleeInaRow5,
            MeleeKills1,
            MeleeKills10,
            MeleeKills100,

            Killstreak3,
            Killstreak5,
            Killstreak10,

            Headshots10,
            Headshots100,

            GamesWon10,
            GamesWon100,

            PlaceTop3,
            PlaceFirst1,
            PlaceFirst10,
            PlaceFirst100,

            ECMTakeDownShield,

            FlashOpponent1,
            FlashOpponent5,

            UseSpawnPoint,

            TagsInMicroGrav,
            StunnedOpponentTags,
            TagWhileUsingOpticCamo,
            TagWhileUsingShield,
            TagWithReflectedShot,
            
            DeployShield,
            OpticCamoUsed,
            TeamKillstreakDeployed,

            AchievementCount,
        }
    }
    #endregion
}
