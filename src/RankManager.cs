/*
 * Maps the local player's lifetime game points onto military ranks, and supplies the rank names,
 * badge sprites and the next unlockable item. Every rank property scans the same ascending
 * threshold table against PlayerStats.TotalGamePoints and uses the first threshold the points fall
 * below. Its index is taken as the rank enum value, so the enum's leading members must follow the
 * table's order. Points past the last threshold count as Commander. The static constructor pulls
 * badge sprites from the game's UI sprite table, so the game instance must be ready before this
 * class is first used.
 */
using Microsoft.Xna.Framework;

using DRARAVAN.Drawing;
using DRARAVAN.IO;

using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;

namespace DRARAVAN.AvatarLaserWars2
{
    public class RankManager
    {
        /// <summary>
        /// Each entry is the total points needed to leave that rank, and the entries must stay
        /// strictly ascending. Rank index i covers points from entry i-1, or 0 for i = 0, up to
        /// just below entry i.
        /// </summary>
        static int[] RankPoints = new int[] { 800, 1900, 3100, 4900, 7100, 9600, 12400, 15600, 19200, 23100,
                                            27500, 32400, 37800, 43700, 50100, 57000, 64400, 72300, 80700, 89600,
                                            99000, 108900, 119300, 130200, 141600, 153500, 165900, 178800, 192200, 206200,
                                            220800, 236000, 251800, 268200};

        /// <summary>
        /// The array is sized by RankLevels.Count and indexed by rank value. Any rank not assigned
        /// below stays null.
        /// </summary>
        public static Sprite[] Sprites = new Sprite[(int)RankLevels.Count];

        /// <summary>
        /// This runs on first access to any RankManager member. Each "2" rank reuses the badge
        /// sprite of its base rank.
        /// </summary>
        static RankManager()
        {
            Sprites[(int)RankLevels.BrigadierGeneral2] = AvatarLaserWars2Game.Instance._uiSprites["BrigadierGeneral"];
            Sprites[(int)RankLevels.BrigadierGeneral] = AvatarLaserWars2Game.Instance._uiSprites["BrigadierGeneral"];
            Sprites[(int)RankLevels.Captain] = AvatarLaserWars2Game.Instance._uiSprites["Captain"];
            Sprites[(int)RankLevels.Captain2] = AvatarLaserWars2Game.Instance._uiSprites["Captain"];
            Sprites[(int)RankLevels.Colonel] = AvatarLaserWars2Game.Instance._uiSprites["Colonel"];
            Sprites[(int)RankLevels.Colonel2] = AvatarLaserWars2Game.Instance._uiSprites["Colonel"];
            Sprites[(int)RankLevels.Commander] = AvatarLaserWars2Game.Instance._uiSprites["Commander"];
            Sprites[(int)RankLevels.CommandSergeantMajor2] = AvatarLaserWars2Game.Instance._uiSprites["CommandSergeantMajor"];
            Sprites[(int)RankLevels.CommandSergeantMajor] = AvatarLaserWars2Game.Instance._uiSprites["CommandSergeantMajor"];
            Sprites[(int)RankLevels.Corporal] = AvatarLaserWars2Game.Instance._uiSprites["Corporal"];
            Sprites[(int)RankLevels.FirstLieutenant2] = AvatarLaserWars2Game.Instance._uiSprites["1stLieutenant"];
            Sprites[(int)RankLevels.FirstLieutenant] = AvatarLaserWars2Game.Instance._uiSprites["1stLieutenant"];
            Sprites[(int)RankLevels.FirstSergeant] = AvatarLaserWars2Game.Instance._uiSprites["FirstSergeant"];
            Sprites[(int)RankLevels.FirstSergeant2] = AvatarLaserWars2Game.Instance._uiSprites["FirstSergeant"];
            Sprites[(int)RankLevels.General] = AvatarLaserWars2Game.Instance._uiSprites["General"];
            Sprites[(int)RankLevels.General2] = AvatarLaserWars2Game.Instance._uiSprites["General"];
            Sprites[(int)RankLevels.LieutenantColonel] = AvatarLaserWars2Game.Instance._uiSprites["LieutenantColonel"];
            Sprites[(int)RankLevels.LieutenantColonel2] = AvatarLaserWars2Game.Instance._uiSprites["LieutenantColonel"];
            Sprites[(int)RankLevels.LieutenantGeneral] = AvatarLaserWars2Game.Instance._uiSprites["LieutenantGeneral"];
            Sprites[(int)RankLevels.LieutenantGeneral2] = AvatarLaserWars2Game.Instance._uiSprites["LieutenantGeneral"];
            Sprites[(int)RankLevels.Major] = AvatarLaserWars2Game.Instance._uiSprites["Major"];
            Sprites[(int)RankLevels.Major2] = AvatarLaserWars2Game.Instance._uiSprites["Major"];
            Sprites[(int)RankLevels.MajorGeneral] = AvatarLaserWars2Game.Instance._uiSprites["MajorGeneral"];
            Sprites[(int)RankLevels.MajorGeneral2] = AvatarLaserWars2Game.Instance._uiSprites["MajorGeneral"];
            Sprites[(int)RankLevels.MasterSergeant] = AvatarLaserWars2Game.Instance._uiSprites["MasterSergeant"];
            Sprites[(int)RankLevels.MasterSergeant2] = AvatarLaserWars2Game.Instance._uiSprites["MasterSergeant"];
            Sprites[(int)RankLevels.Private] = AvatarLaserWars2Game.Instance._uiSprites["Private"];
            Sprites[(int)RankLevels.PrivateFirstClass] = AvatarLaserWars2Game.Instance._uiSprites["PrivateFirstClass"];
            Sprites[(int)RankLevels.SecondLieutenant2] = AvatarLaserWars2Game.Instance._uiSprites["2ndLieutenant"];
            Sprites[(int)RankLevels.SecondLieutenant] = AvatarLaserWars2Game.Instance._uiSprites["2ndLieutenant"];
            Sprites[(int)RankLevels.Sergeant] = AvatarLaserWars2Game.Instance._uiSprites["Sergeant"];
            Sprites[(int)RankLevels.SergeantFirstClass] = AvatarLaserWars2Game.Instance._uiSprites["SergeantFirstClass"];
            Sprites[(int)RankLevels.SergeantMajor] = AvatarLaserWars2Game.Instance._uiSprites["SergeantMajor"];
            Sprites[(int)RankLevels.SergeantMajor2] = AvatarLaserWars2Game.Instance._uiSprites["SergeantMajor"];
            Sprites[(int)RankLevels.StaffSergeant] = AvatarLaserWars2Game.Instance._uiSprites["StaffSergeant"];
        }

        /// <summary>
        /// For example, with 2000 points the scan fails at 800 and 1900 and stops at 3100, giving
        /// rank index 2. Any total of 268200 or more falls through to Commander.
        /// </summary>
        public static RankLevels LocalPlayerRank
        {
            get
            {
                for (int i = 0; i < RankPoints.Length; i++)
                {
                    if (AvatarLaserWars2Game.Instance.PlayerStats.TotalGamePoints < RankPoints[i])
                    {
                        return (RankLevels)i;
                    }
                }
                return RankLevels.Commander;
            }
        }
        /// <summary>
        /// This returns the width of the current rank's band. With 2000 points it is 3100 - 1900 =
        /// 1200. The first band is 800, and past the table the result is 0.
        /// </summary>
        public static int LocalPlayerPointsBetweenRanks
        {
            get
            {
                for (int i = 0; i < RankPoints.Length; i++)
                {
                    if (AvatarLaserWars2Game.Instance.PlayerStats.TotalGamePoints < RankPoints[i])
                    {
                        if (i == 0) return RankPoints[i];
                        return (RankPoints[i] - RankPoints[i - 1]);
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// With 2000 points this returns 3100 - 2000 = 1100. It returns 0 once the last threshold
        /// is reached.
        /// </summary>
        public static int LocalPlayerPointsNeededForNextRank
        {
            get
            {
                for (int i = 0; i < RankPoints.Length; i++)
                {
                    if (AvatarLaserWars2Game.Instance.PlayerStats.TotalGamePoints < RankPoints[i])
                    {
                        return RankPoints[i] - AvatarLaserWars2Game.Instance.PlayerStats.TotalGamePoints;
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// With 2000 points this returns 2000 - 1900 = 100, which is the progress counterpart of
        /// the band width above. It returns 0 past the table.
        /// </summary>
        public static int LocalPlayerPointsIntoCurrentRank
        {
            get
            {
                for (int i = 0; i < RankPoints.Length; i++)
                {
                    if (AvatarLaserWars2Game.Instance.PlayerStats.TotalGamePoints < RankPoints[i])
                    {
                        int ofPrevRank = 0;
                        if (i > 0) ofPrevRank = RankPoints[i - 1];
                        return AvatarLaserWars2Game.Instance.PlayerStats.TotalGamePoints - ofPrevRank;
                    }
                }
                return 0;
            }
        }
        public static string LocalPlayerRankString
        {
            get { return RankString(LocalPlayerRank); }
        }

        /// <summary>
        /// The "II" ranks use abbreviated names, and any value without a case, including Count,
        /// gives an empty string.
        /// </summary>
        public static string RankString(RankLevels rank)
        {
            switch (rank)
            {
                case RankLevels.BrigadierGeneral: return "Brigadier General";
                case RankLevels.BrigadierGeneral2: return "Brig General II";
                case RankLevels.Captain: return "Captain";
                case RankLevels.Captain2: return "Captain II";
                case RankLevels.Colonel: return "Colonel";
                case RankLevels.Colonel2: return "Colonel II";
                case RankLevels.Commander: return "Commander";
                case RankLevels.CommandSergeantMajor: return "Comd Sergeant Major";
                case RankLevels.CommandSergeantMajor2: return "Comd Sgt Major II";
                case RankLevels.Corporal: return "Corporal";
                case RankLevels.FirstLieutenant: return "1st Lieutenant";
                case RankLevels.FirstLieutenant2: return "1st Lieutenant II";
                case RankLevels.FirstSergeant: return "First Sergeant";
                case RankLevels.FirstSergeant2: return "First Sergeant II";
                case RankLevels.General: return "General";
                case RankLevels.General2: return "General II";
                case RankLevels.LieutenantColonel: return "Lieutenant Colonel";
                case RankLevels.LieutenantColonel2: return "Lt Colonel II";
                case RankLevels.LieutenantGeneral: return "Lieutenant General";
                case RankLevels.LieutenantGeneral2: return "Lt General II";
                case RankLevels.Major: return "Major";
                case RankLevels.Major2: return "Major II";
                case RankLevels.MajorGeneral: return "Major General";
                case RankLevels.MajorGeneral2: return "Major General II";
                case RankLevels.MasterSergeant: return "Master Sergeant";
                case RankLevels.MasterSergeant2: return "Master Sergeant II";
                case RankLevels.Private: return "Private";
                case RankLevels.PrivateFirstClass: return "Private First Class";
                case RankLevels.SecondLieutenant: return "2nd Lieutenant";
                case RankLevels.SecondLieutenant2: return "2nd Lieutenant II";
                case RankLevels.Sergeant: return "Sergeant";
                case RankLevels.SergeantFirstClass: return "Sergeant First Class";
                case RankLevels.SergeantMajor: return "Sergeant Major";
                case RankLevels.SergeantMajor2: return "Sergeant Major II";
                case RankLevels.StaffSergeant: return "Staff Sergeant";
                default: return "";
            }
        }

        /// <summary>
        /// Looks one rank ahead and returns the first sprite whose unlock rank matches. It checks
        /// perks first, then killstreaks, then grenades, then the light machine gun, shotgun, SMG,
        /// sniper and assault rifle in that order, so an earlier category wins a tie.
        /// </summary>
        public static Sprite NextUnlock(RankLevels rank)
        {
            RankLevels nextRank = rank + 1;

            for (int i = 0; i < PerksManager.UnlockRanks.Length; i++)
            {
                if (nextRank == PerksManager.UnlockRanks[i])
                {
                    return PerksManager.Sprites[i];
                }
            }

            for (int i = 0; i < KillStreakManager.UnlockRanks.Length; i++)
            {
                if (nextRank == KillStreakManager.UnlockRanks[i])
                {
                    return KillStreakManager.Sprites[i];
                }
            }

            for (int i = 0; i < Grenade.UnlockRanks.Length; i++)
            {
                if (nextRank == Grenade.UnlockRanks[i])
                {
                    return Grenade.Sprites[i];
                }
            }

            if (nextRank == GunClass.GetGunType(GunID.LightMachineGun).UnlockRank)
            {
                return GunClass.GetGunType(GunID.LightMachineGun).sprite;
            }

            if (nextRank == GunClass.GetGunType(GunID.Shotgun).UnlockRank)
            {
                return GunClass.GetGunType(GunID.Shotgun).sprite;
            }

            if (nextRank == GunClass.GetGunType(GunID.SMG).UnlockRank)
            {
                return GunClass.GetGunType(GunID.SMG).sprite;
            }

            if (nextRank == GunClass.GetGunType(GunID.Sniper).UnlockRank)
            {
                return GunClass.GetGunType(GunID.Sniper).sprite;
            }

            if (nextRank == GunClass.GetGunType(GunID.AssaultRifle).UnlockRank)
            {
                return GunClass.GetGunType(GunID.AssaultRifle).sprite;
            }

            // When nothing unlocks at the next rank, the pistol sprite is returned, so the result
            // is never taken from an empty search.
            return GunClass.GetGunType(GunID.Pistol).sprite;
        }
    }
}
