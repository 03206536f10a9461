/*
 * Static lookup data for perks: icon sprites and unlock ranks are held in arrays indexed by the
 * perk enum value, alongside builders for display name, description and unlock text. The static
 * constructor fills both arrays on first use of the class from the running game instance's icon
 * sprite table, so that instance and its sprites must already exist by then. PerkUnlockString
 * combines the unlock rank table with RankManager's rank names to produce a two-line label.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing;
using DRARAVAN.Audio;
using DRARAVAN.Text;
using DRARAVAN.AvatarLaserWars2.Weapons;

namespace DRARAVAN.AvatarLaserWars2
{
    public class PerksManager
    {
        /// <summary>
        /// Sized by Perks.Count, so every perk value below Count, None included, has a slot; Count
        /// itself is out of range.
        /// </summary>
        public static Sprite[] Sprites = new Sprite[(int)Perks.Count];
        public static RankLevels[] UnlockRanks = new RankLevels[(int)Perks.Count];

        /// <summary>
        /// Runs once, before the first access to any static member; if it throws, every later use
        /// of the type fails with a TypeInitializationException.
        /// </summary>
        static PerksManager()
        {
            Sprites[(int)Perks.Ammo] = AvatarLaserWars2Game.Instance._dxtIconSprites["Ammo"];
            Sprites[(int)Perks.BlastShield] = AvatarLaserWars2Game.Instance._dxtIconSprites["BlastShield"];
            Sprites[(int)Perks.BlindEye] = AvatarLaserWars2Game.Instance._dxtIconSprites["BlindEye"];
            Sprites[(int)Perks.ClipSize] = AvatarLaserWars2Game.Instance._dxtIconSprites["ClipSize"];
            Sprites[(int)Perks.ExtremeConditioning] = AvatarLaserWars2Game.Instance._dxtIconSprites["ExtremeConditioning"];
            Sprites[(int)Perks.Grenades] = AvatarLaserWars2Game.Instance._dxtIconSprites["Grenades"];
            Sprites[(int)Perks.Hardline] = AvatarLaserWars2Game.Instance._dxtIconSprites["Hardline"];
            Sprites[(int)Perks.Marksman] = AvatarLaserWars2Game.Instance._dxtIconSprites["Marksman"];
            Sprites[(int)Perks.QuickDraw] = AvatarLaserWars2Game.Instance._dxtIconSprites["QuickDraw"];
            Sprites[(int)Perks.Recon] = AvatarLaserWars2Game.Instance._dxtIconSprites["Recon"];
            Sprites[(int)Perks.Silencer] = AvatarLaserWars2Game.Instance._dxtIconSprites["Silencer"];
            Sprites[(int)Perks.SleightOfHand] = AvatarLaserWars2Game.Instance._dxtIconSprites["SleightOfHand"];
            Sprites[(int)Perks.Stalker] = AvatarLaserWars2Game.Instance._dxtIconSprites["Stalker"];
            Sprites[(int)Perks.SteadyAim] = AvatarLaserWars2Game.Instance._dxtIconSprites["SteadyAim"];
            // None has no icon of its own and reuses the Ammo sprite.
            Sprites[(int)Perks.None] = AvatarLaserWars2Game.Instance._dxtIconSprites["Ammo"];

            // Rank needed to use each perk, read by PerkUnlockString to tell the player when a
            // perk becomes available.
            UnlockRanks[(int)Perks.Ammo] = RankLevels.MajorGeneral;
            UnlockRanks[(int)Perks.BlastShield] = RankLevels.Colonel;
            UnlockRanks[(int)Perks.BlindEye] = RankLevels.BrigadierGeneral2;
            UnlockRanks[(int)Perks.ClipSize] = RankLevels.PrivateFirstClass;
            UnlockRanks[(int)Perks.ExtremeConditioning] = RankLevels.LieutenantColonel;
            UnlockRanks[(int)Perks.Grenades] = RankLevels.MajorGeneral2;
            UnlockRanks[(int)Perks.Hardline] = RankLevels.LieutenantGeneral;
            UnlockRanks[(int)Perks.Marksman] = RankLevels.Captain2;
            UnlockRanks[(int)Perks.QuickDraw] = RankLevels.CommandSergeantMajor2;
            UnlockRanks[(int)Perks.Recon] = RankLevels.Major;
            UnlockRanks[(int)Perks.Silencer] = RankLevels.LieutenantColonel2;
            UnlockRanks[(int)Perks.SleightOfHand] = RankLevels.StaffSergeant;
            UnlockRanks[(int)Perks.Stalker] = RankLevels.Sergeant;
            UnlockRanks[(int)Perks.SteadyAim] = RankLevels.LieutenantGeneral2;
            // None maps to the Private rank.
            UnlockRanks[(int)Perks.None] = RankLevels.Private;
        }

        /// <summary>
        /// None displays as "Locked", and any value not listed, such as Count, yields an empty
        /// string.
        /// </summary>
        public static string PerkString(Perks perk)
        {
            switch (perk)
            {
                case Perks.Ammo: return "Ammo";
                case Perks.BlastShield: return "Blast Shield";
                case Perks.BlindEye: return "Blind Eye";
                case Perks.ClipSize: return "Clip Size";
                case Perks.ExtremeConditioning: return "Extreme Conditioning";
                case Perks.Grenades: return "Grenades";
                case Perks.Hardline: return "Hardline";
                case Perks.Marksman: return "Marksman";
                case Perks.QuickDraw: return "Quick Draw";
                case Perks.Recon: return "Recon";
                case Perks.Silencer: return "Silencer";
                case Perks.SleightOfHand: return "Sleight Of Hand";
                case Perks.Stalker: return "Stalker";
                case Perks.SteadyAim: return "Steady Aim";
                case Perks.None: return "Locked";
            }
            return "";
        }

        /// <summary>
        /// Embedded newlines split long descriptions across two lines; None and any unlisted value
        /// return an empty string.
        /// </summary>
        public static string PerkDefinitionString(Perks perk)
        {
            switch (perk)
            {
                case Perks.Ammo: return "Reserve Holds Twice As \nMuch Ammo";
                case Perks.BlastShield: return "Reduce Grenade Damage By \nHalf";
                case Perks.BlindEye: return "Don't Show Up On Radar";
                case Perks.ClipSize: return "Clip Holds Twice As Much \nAmmo";
                case Perks.ExtremeConditioning: return "Run Twice As Long";
                case Perks.Grenades: return "Equipped With 3 Grenades";
                case Perks.Hardline: return "Reduce Killstreaks By 1";
                case Perks.Marksman: return "Identify Targets From \nFarther Away";
                case Perks.QuickDraw: return "Aim Down Sights Twice As \nFast";
                case Perks.Recon: return "No Footstep Noise";
                case Perks.Silencer: return "Gunshots Don't Show Up \nOn Radar";
                case Perks.SleightOfHand: return "Reload Twice As Fast";
                case Perks.Stalker: return "Move Faster While Aiming \nDown The Sights";
                case Perks.SteadyAim: return "Increase Accuracy When \nFiring From The Hip";
            }
            return "";
        }

        /// <summary>
        /// Returns "Unlock At: " then a new line, the one-based rank number, " - " and the rank
        /// name.
        /// </summary>
        public static string PerkUnlockString(Perks perk)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Length = 0;
            sb.Append("Unlock At: \n");
            // Concat is not a StringBuilder member, so it is an extension method from an imported
            // namespace. The +1 turns the zero-based enum value into a one-based rank number, so a
            // rank with enum value 4 shows as 5. A perk outside the array range, such as Count,
            // throws IndexOutOfRangeException here.
            sb.Concat((int)(UnlockRanks[(int)perk]) + 1);
            sb.Append(" - ");
            sb.Append(RankManager.RankString(UnlockRanks[(int)perk]));
            return sb.ToString();
        }
    }
}
