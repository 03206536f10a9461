/*
 * Tests of online play, run against Remote gamers made by the fixture. They cover hosting and
 * joining, invites, a match of another version, the switches between Free For All and Team
 * Deathmatch, teams and radar sharing as a guest, signing out, and the exchange of high scores.
 * Most tests run inside Paid, which turns trial mode off and back on. Every Remote made through
 * Host or Join is kept in _remotes. xUnit makes a new instance for each test and calls Dispose
 * after it, which returns to the main menu and disposes those remotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Net;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    [Collection("Game")]
    public class MultiplayerTests : IDisposable
    {
        GameFixture F = GameFixture.Shared;
        /// <summary>
        /// Every Remote made by Host or Join in the current test; Dispose disposes them all.
        /// </summary>
        List<Remote> _remotes = new List<Remote>();

        [Fact]
        public void F2_N1_N4_R4_PlayHostsWhenNoMatchAnswersAndGreetsWhoJoinsAsAnOpponent()
        {
            Paid(() =>
            {
                F.Choose(F.ToMainMenu(), MainMenuItems.PlayOnline);
                F.WaitFor(() => F.GameTop is SummaryScreen);
                NetworkSession session = F.Game.CurrentNetworkSession;
                Assert.Equal(NetworkSessionType.PlayerMatch, session.SessionType);
                Assert.True(F.Game.MyNetworkGamer.IsHost);
                // Property 0 is the version, as Host writes it. Property 1 is 0 here and 1 after
                // the switch to Team Deathmatch in N9_N11.
                Assert.Equal(new int?[] { 2, 0 }, new[] { session.SessionProperties[0], session.SessionProperties[1] });

                Remote joiner = Join("Joiner");
                // The messages a joiner gets when it is greeted, matched by their type name.
                string[] greeting = { "PlayerExistsMessage", "PlayerStateMessage", "PlayerPointsMessage", "GameStateMessage", "ChangeGunMessage", "PlayerPerksMessage" };
                F.WaitFor(() => greeting.All(name => joiner.Saw<Message>(m => m.GetType().Name == name)));
                // The host's PlayerExistsMessage to a new gamer is not a request response, unlike
                // the game's answer checked in the next test.
                Assert.True(joiner.Saw<PlayerExistsMessage>(m => !m.RequestResponse));
                Player them = joiner.InGame;
                Assert.Same(F.Game.GameScreen.mainScene, them.Parent);
                // The joiner goes on team Two, while the host's own player stays on team One.
                Assert.Equal(Team.Two, them.Team);
                Assert.Equal(Team.One, F.Game.LocalPlayer.Team);
            });
        }

        [Fact]
        public void F2_N2_N8_PlayJoinsAFoundMatchAndTheHostLeavingEndsIt()
        {
            Paid(() =>
            {
                MainMenu menu = F.ToMainMenu();
                Remote host = Host("Host", 2);
                // The host greets and throws a grenade the moment the game joins, before the game has its arena.
                bool early = false;
                // A handler that removes itself, so it runs once: on the first update that has a
                // session. It records whether the arena exists yet, then has the host greet the
                // game and throw a grenade.
                EventHandler<UpdateEventArgs> greet = null;
                greet = delegate
                {
                    if (F.Game.CurrentNetworkSession == null)
                        return;
                    F.Game.ScreenManager.Updating -= greet;
                    early = F.Game.GameScreen == null;
                    host.Hello(false);
                    host.Grenade(GrenadeTypes.Normal, Microsoft.Xna.Framework.Vector3.Zero);
                };
                F.Game.ScreenManager.Updating += greet;
                F.Choose(menu, MainMenuItems.PlayOnline);
                F.WaitFor(() => F.GameTop is SummaryScreen);
                // The greeting came before the arena existed, yet the host's player still ends up
                // in the main scene.
                Assert.True(early);
                Assert.Same(F.Game.GameScreen.mainScene, host.InGame.Parent);
                Assert.False(F.Game.MyNetworkGamer.IsHost);
                F.WaitFor(() => host.Saw<PlayerExistsMessage>(m => m.RequestResponse));

                // Disposing the host is the host leaving, which ends the match with a
                // "disconnected" dialog.
                host.Dispose();
                F.WaitFor(() => F.Top is DialogScreen);
                Assert.Null(F.Game.GameScreen);
                Assert.Contains("disconnected", Description(F.Top));
            });
        }

        [Fact]
        public void N5_N6_AnAcceptedInviteJoinsItsMatchWhereFriendsCanBeInvited()
        {
            Remote host = Host("Inviter", 2);
            F.ToMainMenu();
            F.WaitFor(() => !Guide.IsVisible);
            // In trial, accepting an invite shows the Guide and joins no session.
            F.OnGame(() => NetworkSession.AcceptInvite(host.Session));
            Assert.True(Guide.IsVisible);
            Assert.Null(F.Game.CurrentNetworkSession);
            Paid(() =>
            {
                F.ToArena();
                F.OnGame(() => NetworkSession.AcceptInvite(host.Session));
                F.WaitFor(() => F.GameTop is SummaryScreen && F.Game.IsOnlineGame);
                Assert.Contains(F.Game.CurrentNetworkSession.AllGamers, g => g.Gamertag == "Inviter");

                F.WaitFor(() => !Guide.IsVisible);
                // Enter opens the in-game menu, whose Invite item shows the Guide.
                F.Press(Keys.Enter);
                F.WaitFor(() => F.GameTop.GetType().Name == "InGameMenu");
                F.Choose((MenuScreen)F.GameTop, InGameMenuItems.Invite);
                Assert.True(Guide.IsVisible);
            });
        }

        [Fact]
        public void N8_AMatchOfAnotherVersionEndsWithADialog()
        {
            Paid(() =>
            {
                F.ToMainMenu();
                // Version 1 differs from the game's own version, which is 2 as N1 shows, so
                // joining ends with a dialog.
                Remote host = Host("Oldie", 1);
                F.OnGame(() => NetworkSession.AcceptInvite(host.Session));
                F.WaitFor(() => F.Top is DialogScreen);
                Assert.Contains("different version", Description(F.Top));
                Assert.Null(F.Game.CurrentNetworkSession);
            });
        }

        [Fact]
        public void N9_N11_EightGamersSwitchToTeamDeathmatchAndFiveGoBackToFreeForAll()
        {
            Paid(() =>
            {
                F.Choose(F.ToMainMenu(), MainMenuItems.PlayOnline);
                F.WaitFor(() => F.GameTop is SummaryScreen);
                // The mode is checked before each join, so Free For All holds up to seven gamers
                // and the eighth makes it switch.
                for (int i = 1; i <= 7; i++)
                {
                    Assert.Equal(GameMode.FreeForAll, F.Game.GameMode);
                    Join("Gamer" + i);
                }
                F.WaitFor(() => _remotes.All(r => r.Saw<TeamAssignmentMessage>(m => true)));
                Assert.Equal(GameMode.TeamDeathmatch, F.Game.GameMode);
                Assert.Equal(1, F.Game.CurrentNetworkSession.SessionProperties[1]);
                Assert.True(_remotes[0].Saw<BroadcastTextMessage>(m => m.Message == "Game Mode Changed To: Team Deathmatch"));
                // Half of the eight gamers end up on team One.
                Assert.Equal(4, F.Game.CurrentNetworkSession.AllGamers.Count(g => ((Player)g.Tag).Team == Team.One));

                // One gamer leaves, leaving seven; Late then joins as the eighth and goes on team
                // Two.
                Leave(_remotes[6]);
                Remote late = Join("Late");
                Assert.Equal(Team.Two, F.OnGame(() => late.InGame.Team));
                // The mode is checked before each leave, so it is still Team Deathmatch at six
                // gamers and switches back at five.
                foreach (Remote r in new[] { _remotes[5], _remotes[4], late })
                {
                    Assert.Equal(GameMode.TeamDeathmatch, F.Game.GameMode);
                    Leave(r);
                }
                F.WaitFor(() => _remotes[0].Saw<FreeForAllGameMessage>(m => true) && F.Game.GameMode == GameMode.FreeForAll);
                Assert.True(_remotes[0].Saw<BroadcastTextMessage>(m => m.Message == "Game Mode Changed To: Free For All"));
                // In Free For All the local player is on team One and every other gamer is on team
                // Two.
                Assert.Equal(new[] { Team.One, Team.Two, Team.Two, Team.Two, Team.Two }, F.OnGame(() => new[] { F.Game.LocalPlayer.Team }.Concat(_remotes.Take(4).Select(r => r.InGame.Team)).ToArray()));
            });
        }

        [Fact]
        public void R4_R5_AsAGuestTeamsComeFromTheHostLateJoinersTooAndTeammatesShareTheRadar()
        {
            Paid(() =>
            {
                MainMenu menu = F.ToMainMenu();
                Remote host = Host("Captain", 2);
                F.Choose(menu, MainMenuItems.PlayOnline);
                F.WaitFor(() => F.GameTop is SummaryScreen);
                // Late joins without its greeting, so its player appears only after the team
                // assignment has been sent.
                Remote foe = Join("Foe"), mate = Join("Mate"), late = Join("Late", false);
                F.OnGame(() =>
                {
                    host.Session.Update();
                    foreach (NetworkGamer g in host.Session.AllGamers)
                        g.Tag = g.Gamertag;
                    TeamAssignmentMessage.Send(host.Gamer, host.Session.AllGamers, true);
                });
                F.WaitFor(() => F.Game.GameMode == GameMode.TeamDeathmatch);
                // As a guest, the game takes the host's teams: the local player and Mate on Two,
                // Foe on One.
                Assert.Equal(new[] { Team.Two, Team.One, Team.Two }, F.OnGame(() => new[] { F.Game.LocalPlayer.Team, foe.InGame.Team, mate.InGame.Team }));
                late.Hello(true);
                F.WaitFor(() => late.InGame != null);
                // A late joiner's team also comes from the assignment the host sent.
                Assert.Equal(Team.One, F.OnGame(() => late.InGame.Team));

                // Each of the two asks to show the other on the radar. Only Mate, the local
                // player's teammate, is heeded, so Foe is drawn and Mate is not.
                F.OnGame(() => ShowPlayerOnRadarMessage.Send(foe.Gamer, mate.Gamer.Id));
                F.OnGame(() => ShowPlayerOnRadarMessage.Send(mate.Gamer, foe.Gamer.Id));
                F.WaitFor(() => foe.InGame.drawUAVlocation);
                Assert.False(mate.InGame.drawUAVlocation);

                F.OnGame(() => PlayerTeamMessage.Send(mate.Gamer, Team.One));
                F.WaitFor(() => mate.InGame.Team == Team.One);
                F.OnGame(() => FreeForAllGameMessage.Send(host.Gamer));
                F.WaitFor(() => F.Game.GameMode == GameMode.FreeForAll);
                // In Free For All the local player is on team One and every other gamer is on team
                // Two, even Mate after its switch to One.
                Assert.Equal(new[] { Team.One, Team.Two, Team.Two, Team.Two }, F.OnGame(() => new[] { F.Game.LocalPlayer.Team, foe.InGame.Team, mate.InGame.Team, late.InGame.Team }));
            });
        }

        [Fact]
        public void N10_SigningOutEndsTheMatchAndShowsPressStart()
        {
            F.ToArena();
            F.OnGame(() => Screen.CurrentGamer.SignOut());
            F.WaitFor(() => F.Top is StartScreen);
            Assert.Null(F.Game.GameScreen);
            Assert.Null(F.Game.CurrentNetworkSession);
            Assert.Null(Screen.CurrentGamer);
            // Goes back to the main menu, so later tests start from there.
            F.ToMainMenu();
        }

        [Fact]
        public void P6_HighScoresAndStatsFromOtherGamersAreMergedAndOursAreSentAtRoundEnd()
        {
            // Kept so the game's own high scores come back even if the test fails.
            ALW2HighScoresManager ours = F.Game.HighScores;
            try
            {
                F.ToArena();
                Remote rival = Join("Rival");
                ALW2HighScoresManager theirs = new ALW2HighScoresManager();
                theirs.Scores.Add(new ALW2PlayerStats { GamerTag = "Rival", TotalGamePoints = 12345 });
                theirs.Scores.Add(new ALW2PlayerStats { GamerTag = "Friend", TotalGamePoints = 777 });
                F.OnGame(() => HighScoreMessage.Send(rival.Gamer, theirs));
                // Their scores are merged in, including a gamer who is not in the match.
                F.WaitFor(() => F.Game.HighScores.Scores.Any(s => s.GamerTag == "Friend"));
                F.OnGame(() => PlayerStatsMessage.Send(rival.Gamer, new ALW2PlayerStats { GamerTag = "Rival", TotalGamePoints = 20000 }));
                F.WaitFor(() => F.Game.HighScores.Scores.Any(s => s.GamerTag == "Rival" && s.TotalGamePoints == 20000));

                // A timer of zero length ends the round, at which point the game sends its own
                // stats to the other gamers.
                F.OnGame(() => F.Game.GameTimeTimer = new OneShotTimer(TimeSpan.Zero));
                F.WaitFor(() => rival.Saw<PlayerStatsMessage>(m => m.PlayerStats.GamerTag == F.Game.PlayerStats.GamerTag));
            }
            finally
            {
                F.Game.HighScores = ours;
            }
        }

        /// <summary>The gamer leaves with a spawn point grenade out; both must go from the arena.</summary>
        void Leave(Remote r)
        {
            Player gone = r.InGame;
            // The grenade is set out and the remote disposed in the same game call, so the gamer
            // leaves with the grenade still in the arena.
            Grenade spawnPoint = F.OnGame(() =>
            {
                Grenade g = Grenade.Create(gone, GrenadeTypes.Spawn);
                gone.Scene.Children.Add(g);
                gone.Grenades.Add(g);
                r.Dispose();
                return g;
            });
            F.WaitFor(() => gone.Parent == null && spawnPoint.Parent == null);
        }

        public void Dispose()
        {
            // Leaves the match first, then disposes the remotes the test made.
            F.ToMainMenu();
            _remotes.ForEach(r => r.Dispose());
        }

        void Paid(Action body)
        {
            Guide.SimulateTrialMode = false;
            try
            {
                body();
            }
            finally
            {
                // Trial mode is back on even when the body throws.
                Guide.SimulateTrialMode = true;
            }
        }

        Remote Host(string gamertag, int version)
        {
            NetworkSessionProperties properties = new NetworkSessionProperties();
            // Property 0 carries the version that the joining game compares; property 1 starts at
            // 0, as in a match the game hosts itself.
            properties[0] = version;
            properties[1] = 0;
            // The remote hosts a PlayerMatch with 16 slots.
            return Add(new Remote(F, () => NetworkSession.Create(NetworkSessionType.PlayerMatch, gamertag, 16, properties)));
        }

        Remote Join(string gamertag, bool hello = true)
        {
            return Add(F.Join(gamertag, hello));
        }

        Remote Add(Remote r)
        {
            _remotes.Add(r);
            return r;
        }

        static string Description(Screen dialog)
        {
            // Reads the dialog's private description text, so tests can check why a match ended.
            return (string)typeof(DialogScreen).GetField("_description", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

    }
}
