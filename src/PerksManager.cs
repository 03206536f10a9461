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
        public static Sprite[] Sprites = new Sprite[15];
        public static RankLevels[] UnlockRanks = new RankLevels[15];

        static PerksManager()
        {
            Sprites[11] = AvatarLaserWars2Game.Instance._dxtIconSprites["Ammo"];
            Sprites[9] = AvatarLaserWars2Game.Instance._dxtIconSprites["BlastShield"];
            Sprites[4] = AvatarLaserWars2Game.Instance._dxtIconSprites["BlindEye"];
            Sprites[13] = AvatarLaserWars2Game.Instance._dxtIconSprites["ClipSize"];
            Sprites[10] = AvatarLaserWars2Game.Instance._dxtIconSprites["ExtremeConditioning"];
            Sprites[12] = AvatarLaserWars2Game.Instance._dxtIconSprites["Grenades"];
            Sprites[8] = AvatarLaserWars2Game.Instance._dxtIconSprites["Hardline"];
            Sprites[6] = AvatarLaserWars2Game.Instance._dxtIconSprites["Marksman"];
            Sprites[5] = AvatarLaserWars2Game.Instance._dxtIconSprites["QuickDraw"];
            Sprites[2] = AvatarLaserWars2Game.Instance._dxtIconSprites["Recon"];
            Sprites[1] = AvatarLaserWars2Game.Instance._dxtIconSprites["Silencer"];
            Sprites[0] = AvatarLaserWars2Game.Instance._dxtIconSprites["SleightOfHand"];
            Sprites[7] = AvatarLaserWars2Game.Instance._dxtIconSprites["Stalker"];
            Sprites[3] = AvatarLaserWars2Game.Instance._dxtIconSprites["SteadyAim"];
            Sprites[14] = AvatarLaserWars2Game.Instance._dxtIconSprites["Ammo"];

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
            UnlockRanks[(int)Perks.None] = RankLevels.Private;
        }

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

        public static string PerkUnlockString(Perks perk)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Length = 0;
            sb.Append("Unlock At: \n");
            sb.Concat((int)(UnlockRanks[(int)perk]) + 1);
            sb.Append(" - ");
            sb.Append(RankManager.RankString(UnlockRanks[(int)perk]));
            return sb.ToString();
        }
    }
}
