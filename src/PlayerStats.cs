/*
 * Persistent per-player profile holding settings (Y inversion, brightness, music volume,
 * sensitivity, hue), lifetime per-weapon counters, match results, special-feat counters and the
 * chosen loadout. SaveData and LoadData serialize every field by position with no tags, so both
 * must list the fields in the same order with the same types; a mismatch shifts every later value.
 * TotalKills is derived and never stored, and CompareByScore orders profiles by TotalGamePoints,
 * highest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


using DRARAVAN.IO;
using DRARAVAN.IO.Storage;

using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Drawing.Lights;

namespace DRARAVAN.AvatarLaserWars2
{
    public class ALW2PlayerStats : PlayerStats
    {
        /// <summary>
        /// Labels the layout written by SaveData below.
        /// </summary>
        public override int Version { get { return 1; } }

        /// <summary>
        /// These defaults apply only to a fresh profile, since LoadData overwrites every one of
        /// these setting fields.
        /// </summary>
        public bool InvertYAxis = false;
        public float brightness = 0f;
        public float musicVolume = 1;
        public float controllerSensitivity = 1f;
        public float HuePercentage;

        /// <summary>
        /// Shots fired per weapon class. This block and the hit, kill, death and game blocks below
        /// are written and read in declaration order.
        /// </summary>
        public int SMGShotsFired;
        public int AssaultRifleShotsFired;
        public int ShotGunShotsFired;
        public int LightMachineGunShotsFired;
        public int SniperShotsFired;
        public int PistolShotsFired;
        public int GrenadesThrown;
        public int Melees;

        public int SMGPlayerHits;
        public int AssaultRiflePlayerHits;
        public int ShotGunPlayerHits;
        public int LightMachineGunPlayerHits;
        public int SniperShotsPlayerHits;
        public int PistolShotsPlayerHits;
        public int GrenadePlayerHits;
        public int MeleeHits;

        public int SMGKills;
        public int AssaultRifleKills;
        public int ShotGunKills;
        public int LightMachineGunKills;
        public int SniperShotsKills;
        public int PistolShotsKills;
        public int GrenadeKills;
        public int MeleeKills;
        public int KillAssists;

        public int SMGDeaths;
        public int AssaultRifleDeaths;
        public int ShotGunDeaths;
        public int LightMachineDeaths;
        public int SniperShotsDeaths;
        public int PistolShotsDeaths;
        public int GrenadeDeaths;
        public int MeleeDeaths;

        public int GamesWon;
        public int GamesLost;
        public int GamesPLayed;
        public int TotalGamePoints;
        public int HighestMatchPoints;

        public TimeSpan PlayTime = TimeSpan.Zero;


        /// <summary>
        /// Sum of the eight per-weapon kill counters, excluding KillAssists. It is recomputed on
        /// each read and never saved; for example, 3 SMG, 2 grenade and 1 melee kill give 6.
        /// </summary>
        public int TotalKills 
        { 
            get 
            {
                return SMGKills + AssaultRifleKills + ShotGunKills + LightMachineGunKills + SniperShotsKills + PistolShotsKills + GrenadeKills + MeleeKills;
            } 
        }

        public int SingleGrenadeKills;
        public int MeleeKillsInARow;

        public int HighestKillStreak;
        public int Headshots;
        public bool PlaceTop3;
        public int PlacedFirst;
        public int ShieldsTakenDownWithECMGrenade;
        public int OpponentsFlashedAtOnce;
        public int SpawnPointsUsed;
        public int TagsInMicroGrav;
        public int StunnedOpponentTags;

        public int TagsWhileUsingOpticCamo;
        public int TagsWhileUsingShield;
        public int TagsWithReflectedShot;

        public int ShieldsDeployed;
        public int OpticCamosUsed;
        public int TeamKillstreaksDeployed;

        public GunID PrimaryWeapon;
        public GunID Sidearm = GunID.Pistol;
        public GrenadeTypes LethalGrenade;
        public GrenadeTypes TacticalGrenade = GrenadeTypes.None;
        public Perks Perk = Perks.None;
        /// <summary>
        /// Saved as a 16-bit count followed by one byte per entry.
        /// </summary>
        public List<KillStreaks> KillstreaksList = new List<KillStreaks>();

        /// <summary>
        /// Comparison for List.Sort that puts higher TotalGamePoints first by comparing b to a. For
        /// a = 50 and b = 80, 80.CompareTo(50) &gt; 0, so a sorts after b; ties return 0.
        /// </summary>
        public static int CompareByScore(ALW2PlayerStats a, ALW2PlayerStats b)
        {
            return b.TotalGamePoints.CompareTo(a.TotalGamePoints);
        }

        /// <summary>
        /// The fixed part written here is 54 ints (216 bytes), 5 floats (20), 2 bools (2), 5 enum
        /// bytes and a 2-byte count, 245 bytes in all, plus one byte per killstreak; three
        /// killstreaks make 248.
        /// </summary>
        protected override void SaveData(BinaryWriter writer)
        {
            writer.Write(InvertYAxis);
            writer.Write(brightness);
            writer.Write(musicVolume);
            writer.Write(controllerSensitivity);
            writer.Write(HuePercentage);

            writer.Write(SMGShotsFired);
            writer.Write(AssaultRifleShotsFired);
            writer.Write(ShotGunShotsFired);
            writer.Write(LightMachineGunShotsFired);
            writer.Write(SniperShotsFired);
            writer.Write(PistolShotsFired);
            writer.Write(GrenadesThrown);
            writer.Write(Melees);

            writer.Write(SMGPlayerHits);
            writer.Write(AssaultRiflePlayerHits);
            writer.Write(ShotGunPlayerHits);
            writer.Write(LightMachineGunPlayerHits);
            writer.Write(SniperShotsPlayerHits);
            writer.Write(PistolShotsPlayerHits);
            writer.Write(GrenadePlayerHits);
            writer.Write(MeleeHits);

            writer.Write(SMGKills);
            writer.Write(AssaultRifleKills);
            writer.Write(ShotGunKills);
            writer.Write(LightMachineGunKills);
            writer.Write(SniperShotsKills);
            writer.Write(PistolShotsKills);
            writer.Write(GrenadeKills);
            writer.Write(MeleeKills);
            writer.Write(KillAssists);

            writer.Write(SMGDeaths);
            writer.Write(AssaultRifleDeaths);
            writer.Write(ShotGunDeaths);
            writer.Write(LightMachineDeaths);
            writer.Write(SniperShotsDeaths);
            writer.Write(PistolShotsDeaths);
            writer.Write(GrenadeDeaths);
            writer.Write(MeleeDeaths);
            writer.Write(GamesWon);
            writer.Write(GamesLost);
            writer.Write(GamesPLayed);
            writer.Write(TotalGamePoints);
            writer.Write(HighestMatchPoints);
            // Play time is stored as float minutes, so long totals lose precision: at 100,000
            // minutes a float's step is 1/128 minute, about 0.47 s.
            writer.Write((float)PlayTime.TotalMinutes);

            writer.Write(SingleGrenadeKills);
            writer.Write(MeleeKillsInARow);
            writer.Write(HighestKillStreak);
            writer.Write(Headshots);
            writer.Write(PlaceTop3);
            writer.Write(PlacedFirst);
            writer.Write(ShieldsTakenDownWithECMGrenade);
            writer.Write(OpponentsFlashedAtOnce);
            writer.Write(SpawnPointsUsed);
            writer.Write(TagsInMicroGrav);
            writer.Write(StunnedOpponentTags);

            writer.Write(TagsWhileUsingOpticCamo);
            writer.Write(TagsWhileUsingShield);
            writer.Write(TagsWithReflectedShot);

            writer.Write(ShieldsDeployed);
            writer.Write(OpticCamosUsed);
            writer.Write(TeamKillstreaksDeployed);

            // Each enum is narrowed to one byte, so only values 0 to 255 survive the round trip.
            writer.Write((byte)PrimaryWeapon);
            writer.Write((byte)Sidearm);
            writer.Write((byte)LethalGrenade);
            writer.Write((byte)TacticalGrenade);
            writer.Write((byte)Perk);

            // The count is a short, which limits the stored list to 32,767 entries.
            writer.Write((short)KillstreaksList.Count);
            for (int i = 0; i < KillstreaksList.Count; i++)
            {
                writer.Write((byte)KillstreaksList[i]);
            }
        }

        /// <summary>
        /// Reads in exactly the order SaveData writes. Each read advances the stream by its type's
        /// size, so reading a bool where a float was written would misalign every later field.
        /// </summary>
        protected override void LoadData(BinaryReader reader, int version)
        {
            InvertYAxis = reader.ReadBoolean();
            brightness = reader.ReadSingle();
            musicVolume = reader.ReadSingle();
            controllerSensitivity = reader.ReadSingle();
            HuePercentage = reader.ReadSingle();

            SMGShotsFired = reader.ReadInt32();
            AssaultRifleShotsFired = reader.ReadInt32();
            ShotGunShotsFired = reader.ReadInt32();
            LightMachineGunShotsFired = reader.ReadInt32();
            SniperShotsFired = reader.ReadInt32();
            PistolShotsFired = reader.ReadInt32();
            GrenadesThrown = reader.ReadInt32();
            Melees = reader.ReadInt32();

            SMGPlayerHits = reader.ReadInt32();
            AssaultRiflePlayerHits = reader.ReadInt32();
            ShotGunPlayerHits = reader.ReadInt32();
            LightMachineGunPlayerHits = reader.ReadInt32();
            SniperShotsPlayerHits = reader.ReadInt32();
            PistolShotsPlayerHits = reader.ReadInt32();
            GrenadePlayerHits = reader.ReadInt32();
            MeleeHits = reader.ReadInt32();

            SMGKills = reader.ReadInt32();
            AssaultRifleKills = reader.ReadInt32();
            ShotGunKills = reader.ReadInt32();
            LightMachineGunKills = reader.ReadInt32();
            SniperShotsKills = reader.ReadInt32();
            PistolShotsKills = reader.ReadInt32();
            GrenadeKills = reader.ReadInt32();
            MeleeKills = reader.ReadInt32();
            KillAssists = reader.ReadInt32();

            SMGDeaths = reader.ReadInt32();
            AssaultRifleDeaths = reader.ReadInt32();
            ShotGunDeaths = reader.ReadInt32();
            LightMachineDeaths = reader.ReadInt32();
            SniperShotsDeaths = reader.ReadInt32();
            PistolShotsDeaths = reader.ReadInt32();
            GrenadeDeaths = reader.ReadInt32();
            MeleeDeaths = reader.ReadInt32();
            GamesWon = reader.ReadInt32();
            GamesLost = reader.ReadInt32();
            GamesPLayed = reader.ReadInt32();
            TotalGamePoints = reader.ReadInt32();
            HighestMatchPoints = reader.ReadInt32();
            // Inverse of the float-minutes encoding in SaveData.
            PlayTime = TimeSpan.FromMinutes(reader.ReadSingle());

            SingleGrenadeKills = reader.ReadInt32();
            MeleeKillsInARow = reader.ReadInt32();
            HighestKillStreak = reader.ReadInt32();
            Headshots = reader.ReadInt32();
            PlaceTop3 = reader.ReadBoolean();
            PlacedFirst = reader.ReadInt32();
            ShieldsTakenDownWithECMGrenade = reader.ReadInt32();
            OpponentsFlashedAtOnce = reader.ReadInt32();
            SpawnPointsUsed = reader.ReadInt32();
            TagsInMicroGrav = reader.ReadInt32();
            StunnedOpponentTags = reader.ReadInt32();

            TagsWhileUsingOpticCamo = reader.ReadInt32();
            TagsWhileUsingShield = reader.ReadInt32();
            TagsWithReflectedShot = reader.ReadInt32();

            ShieldsDeployed = reader.ReadInt32();
            OpticCamosUsed = reader.ReadInt32();
            TeamKillstreaksDeployed = reader.ReadInt32();

            // Casts back from the single bytes SaveData wrote for each enum.
            PrimaryWeapon = (GunID)reader.ReadByte();
            Sidearm = (GunID)reader.ReadByte();
            LethalGrenade = (GrenadeTypes)reader.ReadByte();
            TacticalGrenade = (GrenadeTypes)reader.ReadByte();
            Perk = (Perks)reader.ReadByte();

            // Count first, then that many one-byte killstreak values.
            short count = reader.ReadInt16();
            for(int i = 0; i < count; i++)
            {
                KillstreaksList.Add((KillStreaks)reader.ReadByte());
            }
        }

    }
}
