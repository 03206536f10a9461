/*
 * Extension helpers for the tests, followed by tests of the loadout. The helpers read private
 * fields by reflection, save and restore the profile's stats, and move through loadout menus with
 * key presses. The tests pick each loadout row from the summary screen and check the spawned
 * player. They also check that a locked pick opens the marketplace in trial and a dialog when
 * bought, that items unlock at their level, what each perk gives at spawn, and the killstreak tier
 * and count rules. The tests end by restoring the stats snapshot or the single value they changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DRARAVAN;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    /// <summary>Helpers of the loadout, killstreak and progression tests.</summary>
    static class LoadoutHelpers
    {
        /// <summary>
        /// Public and non-public instance members, so the helpers can reach private fields of the
        /// game's screens.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Looks up the field on the object's runtime type only; an unknown name makes GetField
        /// return null, and GetValue then throws.
        /// </summary>
        public static object Field(this object o, string name)
        {
            return o.GetType().GetField(name, Any).GetValue(o);
        }

        /// <summary>
        /// Captures the profile's stats as bytes through their own Save; Restore reads them back
        /// with Load.
        /// </summary>
        public static byte[] Snapshot(this GameFixture f)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            f.Game.PlayerStats.Save(writer);
            // Flushes the writer so every written byte is in the stream before ToArray copies it.
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>Puts the profile's stats back as they were, in memory and in the save.</summary>
        public static void Restore(this GameFixture f, byte[] snapshot)
        {
            ALW2PlayerStats stats = f.Game.PlayerStats;
            // Emptied first; Load is then relied on to fill the list from the snapshot.
            stats.KillstreaksList.Clear();
            stats.Load(new BinaryReader(new MemoryStream(snapshot)));
            // Writes the restored stats to the save too, not only to memory.
            f.Game.SavePlayerStats(stats);
        }

        /// <summary>Starts Practice and waits for the summary screen, where the player has yet to spawn.</summary>
        public static void ToSummary(this GameFixture f)
        {
            f.Choose(f.ToMainMenu(), MainMenuItems.PlayLocally);
            f.WaitFor(() => f.GameTop is SummaryScreen);
        }

        /// <summary>Moves the focus of the open menu (a loadout row or a list) down to the index with the D-pad.</summary>
        public static void Focus(this GameFixture f, string screen, int index)
        {
            f.WaitFor(() => f.GameTop.GetType().Name == screen);
            // The loadout group keeps its selection in its inner equipScreen, while the other
            // menus hold selectedIndex themselves.
            object menu = screen == "EquipScreenGroup" ? f.GameTop.Field("equipScreen") : f.GameTop;
            // K moves the focus down. Up to 15 presses are tried, and the assert fails if the
            // index is still not reached.
            for (int i = 0; i < 15 && (int)menu.Field("selectedIndex") != index; i++)
                f.Press(Keys.K);
            Assert.Equal(index, (int)menu.Field("selectedIndex"));
        }

        public static void Pick(this GameFixture f, string screen, int index)
        {
            f.Focus(screen, index);
            f.Press(Keys.Space);
        }

        /// <summary>Holds the key down until the condition holds, then lets it go.</summary>
        public static void PressUntil(this GameFixture f, Keys key, Func<bool> condition)
        {
            // The fixture's private Send posts raw key messages. The first call holds the key
            // down, and the finally block lets it go even if the wait fails. Two frames then pass
            // so the release is seen.
            MethodInfo send = typeof(GameFixture).GetMethod("Send", BindingFlags.NonPublic | BindingFlags.Static);
            send.Invoke(null, new object[] { 0x300, key });
            try { f.WaitFor(condition); }
            finally { send.Invoke(null, new object[] { 0x301, key }); f.Frames(2); }
        }
    }

    [Collection("Game")]
    public class LoadoutTests
    {
        GameFixture F = GameFixture.Shared;

        [Fact]
        public void L0_L7_P8_FromTheSummaryTheLoadoutSetsEachRowAndPlayUsesIt()
        {
            F.ToMainMenu();
            byte[] saved = F.Snapshot();
            ALW2PlayerStats stats = F.Game.PlayerStats;
            try
            {
                // The top value of the level table used in P3_AnItemUnlocksAtItsLevel, so the
                // items picked here are past their unlock levels.
                stats.TotalGamePoints = 268200;
                stats.KillstreaksList.Clear();
                F.ToSummary();
                // R opens the loadout from the summary. Each row is picked, then an item in it,
                // then Back returns to the row list.
                F.Press(Keys.R);
                // Row 0 holds primary weapons; its item 1 is the Light Machine Gun checked below.
                F.Pick("EquipScreenGroup", 0);
                F.Pick("PrimaryWeaponScreen", 1);
                F.Press(Keys.Back);
                F.Pick("EquipScreenGroup", 1);
                F.Pick("SidearmScreen", 0);
                F.Press(Keys.Back);
                F.Pick("EquipScreenGroup", 2);
                // Lethal item 1 is the Sticky grenade that G throws at the end.
                F.Pick("LethalGrenadeScreen", 1);
                F.Press(Keys.Back);
                F.Pick("EquipScreenGroup", 3);
                F.Pick("TacticalGrenadeScreen", 1);
                F.Press(Keys.Back);
                F.Pick("EquipScreenGroup", 4);
                // Perk 0 is Clip Size, which shows up as a doubled clip below.
                F.Pick("PerksMenu", 0);
                F.Press(Keys.Back);
                F.Pick("EquipScreenGroup", 5);
                // Two killstreaks are picked, 0 and 3, which become Run Faster and Armor.
                F.Pick("KillStreaksMenu", 0);
                F.Pick("KillStreaksMenu", 3);
                F.Press(Keys.Back);
                // Row 8 sets the laser hue: L and then Space change it, and the assert checks that
                // it moved.
                F.Pick("EquipScreenGroup", 8);
                float hue = stats.HuePercentage;
                F.Press(Keys.L);
                F.Press(Keys.Space);
                Assert.NotEqual(hue, stats.HuePercentage);
                F.Press(Keys.Back);
                F.WaitFor(() => F.GameTop is SummaryScreen);
                F.Press(Keys.Space);
                F.WaitFor(() => F.GameTop is InGameHUD && F.Game.CurrentGameState == GameState.Playing);

                Player me = F.Game.LocalPlayer;
                Assert.Equal(GunID.LightMachineGun, me.CurrentGun.ID);
                Assert.Equal(GrenadeTypes.Concussion, stats.TacticalGrenade);
                Assert.Equal(Perks.ClipSize, me.Perk);
                // Clip Size gives twice the clip capacity at spawn, the same rule that
                // P8_APerkSetsClipReserveAndGrenadesAtSpawn checks.
                Assert.Equal(me.CurrentGun.ClipCapacity * 2, me.CurrentGun.RoundsInClip);
                Assert.Equal(new[] { KillStreaks.RunFaster, KillStreaks.Armor }, F.Game.GameScreen.HUD.killStreakManager.KillStreaksChosen);
                // The chosen killstreaks are also written to the profile's list.
                Assert.Equal(stats.KillstreaksList, F.Game.GameScreen.HUD.killStreakManager.KillStreaksChosen);
                // The hue fraction is turned into an angle at full saturation and value. For
                // example, 0.5 gives 180 degrees.
                F.WaitFor(() => me.LaserColor == (Microsoft.Xna.Framework.Color)ColorF.FromHSV(Angle.FromDegrees(360f * stats.HuePercentage), 1, 1));
                F.Press(Keys.G);
                // The Sticky grenade appears in the player's list and later leaves it.
                F.WaitFor(() => F.OnGame(() => me.Grenades.Exists(g => g.GrenadeType == GrenadeTypes.Sticky)));
                F.WaitFor(() => F.OnGame(() => me.Grenades.Count == 0));
            }
            finally
            {
                F.ToMainMenu();
                F.Restore(saved);
            }
        }

        [Fact]
        public void L1_L5_L6_InTrialALockedPickOpensTheMarketplaceAndChangesNothing()
        {
            F.ToMainMenu();
            byte[] saved = F.Snapshot();
            try
            {
                // With no points and trial mode on, the Sniper, Clip Size and Radar Detection are
                // all locked.
                F.Game.PlayerStats.TotalGamePoints = 0;
                F.Game.PlayerStats.KillstreaksList.Clear();
                F.ToSummary();
                F.Press(Keys.R);
                InGameHUD hud = F.Game.GameScreen.HUD;
                Perks perk = F.Game.LocalPlayer.Perk;
                // the Sniper, the Clip Size perk and the Radar Detection killstreak
                foreach (var pick in new[] { (0, "PrimaryWeaponScreen", 2), (4, "PerksMenu", 0), (5, "KillStreaksMenu", 1) })
                {
                    F.Pick("EquipScreenGroup", pick.Item1);
                    F.Focus(pick.Item2, pick.Item3);
                    // Space is held until the Guide, the marketplace, shows. The next line waits
                    // for it to close before Back is pressed.
                    F.PressUntil(Keys.Space, () => Guide.IsVisible);
                    F.WaitFor(() => !Guide.IsVisible);
                    F.Press(Keys.Back);
                }
                // None of the locked picks changed the loadout: the primary is still the Assault
                // Rifle, the perk is the same and no killstreak is chosen.
                Assert.Equal(GunID.AssaultRifle, hud.PlayersGuns[1].ID);
                Assert.Equal(perk, F.Game.LocalPlayer.Perk);
                Assert.Empty(hud.killStreakManager.KillStreaksChosen);
            }
            finally
            {
                F.ToMainMenu();
                F.Restore(saved);
            }
        }

        [Fact]
        public void P7_L5_BoughtAnEnteredCodeUnlocksNothingAndALockedPickSaysLocked()
        {
            F.ToMainMenu();
            byte[] saved = F.Snapshot();
            try
            {
                // Turns trial mode off, so the game counts as bought.
                Guide.SimulateTrialMode = false;
                F.Game.PlayerStats.TotalGamePoints = 0;
                F.ToSummary();
                F.Press(Keys.R);
                Perks perk = F.Game.LocalPlayer.Perk;
                F.Pick("EquipScreenGroup", 4);
                F.Pick("PerksMenu", 0);
                // When bought, a locked pick shows a dialog instead of the Guide; Space closes it
                // and returns to the perks menu.
                F.WaitFor(() => F.GameTop is DialogScreen);
                Assert.False(Guide.IsVisible);
                F.Press(Keys.Space);
                F.WaitFor(() => F.GameTop is PerksMenu);
                Assert.Equal(perk, F.Game.LocalPlayer.Perk);
            }
            finally
            {
                // Trial mode is on again for the tests that follow, even if this one fails.
                Guide.SimulateTrialMode = true;
                F.ToMainMenu();
                F.Restore(saved);
            }
        }

        [Theory]
        [InlineData("_perksMenu", "PerkUnlocked", Perks.ClipSize, 2)]
        [InlineData("_killstreaksMenu", "KillStreakUnlocked", KillStreaks.UAV, 7)]
        [InlineData("_lethalGrenadeScreen", "GrenadeUnlocked", GrenadeTypes.Sticky, 8)]
        [InlineData("_tacticalGrenadeScreen", "GrenadeUnlocked", GrenadeTypes.Flash, 3)]
        [InlineData("_primaryWeaponScreen", "GunUnlocked", GunID.LightMachineGun, 6)]
        public void P3_AnItemUnlocksAtItsLevel(string screen, string check, object item, int level)
        {
            // Points needed for each level, where index level minus 1 is that level's threshold.
            // For example, Clip Size at level 2 needs 800, so the test checks 799 and then 800.
            int[] levelPoints = { 0, 800, 1900, 3100, 4900, 7100, 9600, 12400, 15600, 19200, 23100, 27500, 32400, 37800, 43700, 50100, 57000, 64400,
                72300, 80700, 89600, 99000, 108900, 119300, 130200, 141600, 153500, 165900, 178800, 192200, 206200, 220800, 236000, 251800, 268200 };
            F.ToArena();
            ALW2PlayerStats stats = F.Game.PlayerStats;
            int points = stats.TotalGamePoints;
            // Reads the game screen's private menu, whose named check method decides whether an
            // item is unlocked.
            object menu = F.Game.GameScreen.Field(screen);
            // The gun check takes the gun's type, so a GunID is first turned into one through
            // GunClass.GetGunType.
            object[] args = { item is GunID ? GunClass.GetGunType((GunID)item) : item };
            try
            {
                stats.TotalGamePoints = levelPoints[level - 1] - 1;
                Assert.False((bool)menu.GetType().GetMethod(check).Invoke(menu, args));
                stats.TotalGamePoints = levelPoints[level - 1];
                Assert.True((bool)menu.GetType().GetMethod(check).Invoke(menu, args));
            }
            finally
            {
                // Only the points were changed here, so only the points are put back.
                stats.TotalGamePoints = points;
            }
        }

        /// <summary>
        /// The values are the multipliers of clip and reserve capacity, then the counts of lethal
        /// and tactical grenades. None gives 1, 1, 1 and 2; Grenades raises the grenades to 2 and
        /// 3.
        /// </summary>
        [Theory]
        [InlineData(Perks.None, 1, 1, 1, 2)]
        [InlineData(Perks.ClipSize, 2, 1, 1, 2)]
        [InlineData(Perks.Ammo, 1, 2, 1, 2)]
        [InlineData(Perks.Grenades, 1, 1, 2, 3)]
        public void P8_APerkSetsClipReserveAndGrenadesAtSpawn(Perks perk, int clip, int reserve, int lethal, int tactical)
        {
            InGameHUD hud = F.ToArena();
            byte[] saved = F.Snapshot();
            try
            {
                // The perk is set before the respawn, so the respawn uses it.
                F.OnGame(() =>
                {
                    F.Game.PlayerStats.Perk = perk;
                    // The tactical grenade is fixed to Flash, so the expected grenade counts do
                    // not depend on the saved choice.
                    F.Game.PlayerStats.TacticalGrenade = GrenadeTypes.Flash;
                    hud.RespawnPlayer();
                });
                GunClass gun = hud.PlayersGuns[1];
                Assert.Equal((gun.ClipCapacity * clip, gun.ReserveCapacity * reserve), (gun.RoundsInClip, gun.AmmoCount));
                Assert.Equal((lethal, tactical), ((int)hud.Field("NumberOfLethalGrenades"), (int)hud.Field("NumberOfTacticalGrenades")));
            }
            finally
            {
                F.OnGame(() => F.Restore(saved));
            }
        }

        [Fact]
        public void L6_OneKillstreakPerTierAndThreeAtMost()
        {
            InGameHUD hud = F.ToArena();
            byte[] saved = F.Snapshot();
            KillStreakManager streaks = hud.killStreakManager;
            object menu = F.Game.GameScreen.Field("_killstreaksMenu");
            // The menu's own list, used to turn a killstreak into its index in the menu.
            List<KillStreaks> list = (List<KillStreaks>)menu.Field("killstreaks");
            try
            {
                F.OnGame(() =>
                {
                    F.Game.PlayerStats.TotalGamePoints = 268200;
                    F.Game.PlayerStats.KillstreaksList.Clear();
                    // A new manager, so the choices start empty; the original is put back in the
                    // finally block.
                    hud.killStreakManager = new KillStreakManager();
                    // what A does on each: Run Faster, Radar Detection (its tier is taken), Armor, Teleport (taken),
                    // Advanced UAV (no tier), Micro Gravity (a fourth), Armor again (dropped), Teleport
                    foreach (KillStreaks pick in new[] { KillStreaks.RunFaster, KillStreaks.UAV, KillStreaks.Armor, KillStreaks.Teleport,
                        KillStreaks.AdvancedUAV, KillStreaks.MicroGrav, KillStreaks.Armor, KillStreaks.Teleport })
                    {
                        // Sets the selection and calls the menu's select method directly, with no
                        // key presses.
                        menu.GetType().GetField("selectedIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, list.IndexOf(pick));
                        menu.GetType().GetMethod("SelectMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null);
                    }
                });
                // The expected result of the picks described above.
                Assert.Equal(new[] { KillStreaks.RunFaster, KillStreaks.Teleport, KillStreaks.AdvancedUAV }, hud.killStreakManager.KillStreaksChosen);
            }
            finally
            {
                F.OnGame(() =>
                {
                    // The original manager goes back before the stats are restored.
                    hud.killStreakManager = streaks;
                    F.Restore(saved);
                });
            }
        }
    }
}
