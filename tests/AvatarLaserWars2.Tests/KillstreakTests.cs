/*
 * Tests of killstreaks, driven through the one shared game: earning them by being tagged, moving
 * between earned ones and using them, the effect each one deploys, and the kill cost of each with
 * and without Hardline. Each test takes a snapshot of the profile's stats before changing them and
 * restores it in a finally block, so the next test in the "Game" collection starts from the same
 * profile. Changes to live game objects go through F.OnGame, and input goes through F.Press.
 */
using System;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.Drawing;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, which these tests need because they
    /// all drive the same game.
    /// </summary>
    [Collection("Game")]
    public class KillstreakTests
    {
        /// <summary>
        /// Every test in this class works on this one shared game instance, not on a copy of it.
        /// </summary>
        GameFixture F = GameFixture.Shared;

        [Fact]
        public void K0a_K0b_H9_TagsEarnKillstreaksUpCyclesThemAndRightUsesThem()
        {
            F.ToMainMenu();
            byte[] saved = F.Snapshot();
            Remote rival = null;
            try
            {
                // Cleared first so that the chosen list holds exactly the three killstreaks added
                // below.
                F.Game.PlayerStats.KillstreaksList.Clear();
                F.Game.PlayerStats.KillstreaksList.AddRange(new[] { KillStreaks.Shield, KillStreaks.RunFaster, KillStreaks.Armor });
                InGameHUD hud = F.ToArena();
                KillStreakManager streaks = hud.killStreakManager;
                // The manager is expected to hold them in a different order from the one added:
                // Run Faster, Armor, Shield.
                Assert.Equal(new[] { KillStreaks.RunFaster, KillStreaks.Armor, KillStreaks.Shield }, streaks.KillStreaksChosen);
                rival = F.Join("Rival");
                rival.TaggedBy(2);
                // After the first round of tags, nothing has been earned yet.
                Assert.Equal(new[] { 0, 0, 0 }, streaks.NumberOfKillStreaksEarned);
                rival.TaggedBy(2);
                // After the second round, Run Faster and Armor are each earned once and Shield is
                // not.
                Assert.Equal(new[] { 1, 1, 0 }, streaks.NumberOfKillStreaksEarned);

                // the fourth tag made Armor the next one; up goes on to Run Faster, the only other earned
                F.Press(Keys.I);
                // L uses the selected killstreak, which is Run Faster after the up press, so its
                // timer runs and Armor's stays expired.
                F.Press(Keys.L);
                Assert.False(F.Game.LocalPlayer.RunFasterTimer.Expired);
                Assert.True(hud.ArmorTimer.Expired);
                // A second L uses Armor, the one earned killstreak left, and both counts drop back
                // to zero.
                F.Press(Keys.L);
                Assert.False(hud.ArmorTimer.Expired);
                Assert.Equal(new[] { 0, 0, 0 }, streaks.NumberOfKillStreaksEarned);
            }
            finally
            {
                // rival is still null if Join threw, so the null check keeps the cleanup running.
                rival?.Dispose();
                // The test leaves the arena before the saved stats are written back.
                F.ToMainMenu();
                F.Restore(saved);
            }
        }

        /// <summary>
        /// Advances the timer by its full MaxTime. The tests use this to expire each effect, so a
        /// running timer afterwards can only come from a new use.
        /// </summary>
        static void Expire(OneShotTimer timer)
        {
            timer.Update(timer.MaxTime);
        }

        /// <summary>
        /// One run for each listed killstreak, 13 in all; each run earns only that killstreak once
        /// and checks its own effect.
        /// </summary>
        [Theory]
        [InlineData(KillStreaks.Ammo)]
        [InlineData(KillStreaks.UAV)]
        [InlineData(KillStreaks.RunFaster)]
        [InlineData(KillStreaks.Teleport)]
        [InlineData(KillStreaks.Armor)]
        [InlineData(KillStreaks.TeamAmmo)]
        [InlineData(KillStreaks.OpticCamo)]
        [InlineData(KillStreaks.CounterUAV)]
        [InlineData(KillStreaks.Shield)]
        [InlineData(KillStreaks.TeamArmor)]
        [InlineData(KillStreaks.ReflectShots)]
        [InlineData(KillStreaks.AdvancedUAV)]
        [InlineData(KillStreaks.MicroGrav)]
        public void K1_K13_UsingAnEarnedKillstreakDeploysItsEffect(KillStreaks killstreak)
        {
            InGameHUD hud = F.ToArena();
            Player me = F.Game.LocalPlayer;
            GameScreen screen = F.Game.GameScreen;
            byte[] saved = F.Snapshot();
            // A point to move the player to before Teleport, so that any real jump is measured
            // from a known place.
            Vector3 away = new Vector3(100, 0, 100);
            // Sets every effect to its off state, so the deployed check below can only pass after
            // the L press.
            F.OnGame(() =>
            {
                hud.killStreakManager.KillStreaksChosen.Clear();
                hud.killStreakManager.NumberOfKillStreaksEarned.Clear();
                hud.killStreakManager.KillStreaksChosen.Add(killstreak);
                hud.killStreakManager.NumberOfKillStreaksEarned.Add(1);
                // Emptying the gun makes the Ammo and TeamAmmo check, a full reserve, possible
                // only through a refill.
                hud.PlayersGuns[1].AmmoCount = 0;
                hud.UAVenabled = hud.AdvRadarEnabled = me.Shielded = false;
                me.Gravity = BasicPhysics.Gravity;
                if (killstreak == KillStreaks.Teleport)
                    me.LocalPosition = away;
                foreach (OneShotTimer timer in new[] { hud.ArmorTimer, hud.ReflectShotsTimer, me.RunFasterTimer, me.OpticCamoTimer, me.UAVJammerTimer, screen.MicroGravTimer })
                    Expire(timer);
            });
            try
            {
                F.Press(Keys.L);
                // The default case covers Micro Gravity, the one listed value not named above. It
                // expects gravity of (0, -5, 0) and a running timer.
                Func<bool> deployed = killstreak switch
                {
                    KillStreaks.Ammo or KillStreaks.TeamAmmo => () => hud.PlayersGuns[1].AmmoCount == hud.PlayersGuns[1].ReserveCapacity,
                    KillStreaks.UAV => () => hud.UAVenabled,
                    KillStreaks.RunFaster => () => !me.RunFasterTimer.Expired,
                    KillStreaks.Teleport => () => ((me.LocalPosition - away) * new Vector3(1, 0, 1)).Length() > 1,
                    KillStreaks.Armor or KillStreaks.TeamArmor => () => !hud.ArmorTimer.Expired,
                    KillStreaks.OpticCamo => () => me.Cloak,
                    KillStreaks.CounterUAV => () => me.UAVJammerEnabled,
                    KillStreaks.Shield => () => me.Shielded,
                    KillStreaks.ReflectShots => () => !hud.ReflectShotsTimer.Expired,
                    KillStreaks.AdvancedUAV => () => hud.AdvRadarEnabled,
                    _ => () => me.Gravity == new Vector3(0, -5, 0) && !screen.MicroGravTimer.Expired,
                };
                // Polls the check until it holds, with 5 as the wait limit.
                F.WaitFor(deployed, 5);
                // Using the killstreak spends the single one that was earned.
                Assert.Equal(0, hud.killStreakManager.NumberOfKillStreaksEarned[0]);
            }
            finally
            {
                // Turns the effects off again, including ShieldTimer, which the setup did not
                // expire, so the next run starts without a leftover effect.
                F.OnGame(() =>
                {
                    me.Shielded = false;
                    me.Gravity = BasicPhysics.Gravity;
                    foreach (OneShotTimer timer in new[] { hud.ArmorTimer, hud.ShieldTimer, hud.ReflectShotsTimer, me.RunFasterTimer, me.OpticCamoTimer, me.UAVJammerTimer, screen.MicroGravTimer })
                        Expire(timer);
                });
                F.OnGame(() => F.Restore(saved));
            }
        }

        [Fact]
        public void EachKillstreakCostsItsTagsAndHardlineOneFewer()
        {
            // Expected kill costs, indexed by the numeric value of the KillStreaks enum, since the
            // loop casts i to KillStreaks.
            int[] costs = { 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 6, 7 };
            F.ToArena();
            byte[] saved = F.Snapshot();
            try
            {
                foreach (bool hardline in new[] { false, true })
                {
                    // Stalker serves as the perk that is not Hardline.
                    F.Game.PlayerStats.Perk = hardline ? Perks.Hardline : Perks.Stalker;
                    for (int i = 0; i < costs.Length; i++)
                    {
                        int tags = F.OnGame(() =>
                        {
                            F.Game.PlayerStats.KillstreaksList.Clear();
                            // A new manager for each killstreak, so kills counted for one
                            // killstreak never carry over to the next.
                            KillStreakManager streaks = new KillStreakManager();
                            streaks.AddKillStreak((KillStreaks)i);
                            int n = 0;
                            // Counts AddKill calls until the one killstreak is earned. The cap of
                            // 10 ends the loop if it is never earned, and the count of 10 then
                            // fails the assert.
                            while (streaks.NumberOfKillStreaksEarned[0] == 0 && n < 10)
                            {
                                streaks.AddKill();
                                n++;
                            }
                            return n;
                        });
                        // With Hardline every cost is one lower. For example, the last killstreak,
                        // at 7, is earned after 6 kills.
                        Assert.Equal(hardline ? costs[i] - 1 : costs[i], tags);
                    }
                }
            }
            finally
            {
                F.OnGame(() => F.Restore(saved));
            }
        }
    }
}
