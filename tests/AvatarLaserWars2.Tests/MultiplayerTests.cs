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
        List<Remote> _remotes = new List<Remote>();

        /// <summary>Another gamer in the same process: its own view of the session and what reached it.</summary>
        class Remote
        {
            public NetworkSession Session;
            public List<Message> Got = new List<Message>();
            public LocalNetworkGamer Gamer { get { return Session.LocalGamers[0]; } }
            public bool Saw<T>(Func<T, bool> match) where T : Message { return Got.OfType<T>().Any(m => !m.Sender.IsLocal && match(m)); }
        }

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
                Assert.Equal(new int?[] { 2, 0 }, new[] { session.SessionProperties[0], session.SessionProperties[1] });

                Remote joiner = Join("Joiner");
                string[] greeting = { "PlayerExistsMessage", "PlayerStateMessage", "PlayerPointsMessage", "GameStateMessage", "ChangeGunMessage", "PlayerPerksMessage" };
                Until(() => greeting.All(name => joiner.Saw<Message>(m => m.GetType().Name == name)));
                Assert.True(joiner.Saw<PlayerExistsMessage>(m => !m.RequestResponse));
                Player them = PlayerOf(joiner);
                Assert.Same(F.Game.GameScreen.mainScene, them.Parent);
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
                F.Choose(menu, MainMenuItems.PlayOnline);
                F.WaitFor(() => F.GameTop is SummaryScreen);
                Assert.False(F.Game.MyNetworkGamer.IsHost);
                Until(() => host.Saw<PlayerExistsMessage>(m => m.RequestResponse));
                F.OnGame(() => Hello(host, false));
                F.WaitFor(() => PlayerOf(host) != null);

                F.OnGame(() => host.Session.Dispose());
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
                for (int i = 1; i <= 7; i++)
                {
                    Assert.Equal(GameMode.FreeForAll, F.Game.GameMode);
                    Remote r = Join("Gamer" + i);
                    F.WaitFor(() => PlayerOf(r) != null);
                }
                Until(() => _remotes.All(r => r.Saw<TeamAssignmentMessage>(m => true)));
                Assert.Equal(GameMode.TeamDeathmatch, F.Game.GameMode);
                Assert.Equal(1, F.Game.CurrentNetworkSession.SessionProperties[1]);
                Assert.True(_remotes[0].Saw<BroadcastTextMessage>(m => m.Message == "Game Mode Changed To: Team Deathmatch"));
                Assert.Equal(4, F.Game.CurrentNetworkSession.AllGamers.Count(g => ((Player)g.Tag).Team == Team.One));

                Leave(_remotes[6]);
                Remote late = Join("Late");
                F.WaitFor(() => PlayerOf(late) != null);
                Assert.Equal(Team.Two, F.OnGame(() => PlayerOf(late).Team));
                foreach (Remote r in new[] { _remotes[5], _remotes[4], late })
                {
                    Assert.Equal(GameMode.TeamDeathmatch, F.Game.GameMode);
                    Leave(r);
                }
                Until(() => _remotes[0].Saw<FreeForAllGameMessage>(m => true) && F.Game.GameMode == GameMode.FreeForAll);
                Assert.True(_remotes[0].Saw<BroadcastTextMessage>(m => m.Message == "Game Mode Changed To: Free For All"));
                Assert.Equal(new[] { Team.One, Team.Two, Team.Two, Team.Two, Team.Two }, F.OnGame(() => new[] { F.Game.LocalPlayer.Team }.Concat(_remotes.Take(4).Select(r => PlayerOf(r).Team)).ToArray()));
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
                Remote foe = Join("Foe"), mate = Join("Mate"), late = Join("Late", false);
                F.WaitFor(() => PlayerOf(foe) != null && PlayerOf(mate) != null);
                F.OnGame(() =>
                {
                    host.Session.Update();
                    foreach (NetworkGamer g in host.Session.AllGamers)
                        g.Tag = g.Gamertag;
                    TeamAssignmentMessage.Send(host.Gamer, host.Session.AllGamers, true);
                });
                F.WaitFor(() => F.Game.GameMode == GameMode.TeamDeathmatch);
                Assert.Equal(new[] { Team.Two, Team.One, Team.Two }, F.OnGame(() => new[] { F.Game.LocalPlayer.Team, PlayerOf(foe).Team, PlayerOf(mate).Team }));
                F.OnGame(() => Hello(late, true));
                F.WaitFor(() => PlayerOf(late) != null);
                Assert.Equal(Team.One, F.OnGame(() => PlayerOf(late).Team));

                F.OnGame(() => ShowPlayerOnRadarMessage.Send(foe.Gamer, mate.Gamer.Id));
                F.OnGame(() => ShowPlayerOnRadarMessage.Send(mate.Gamer, foe.Gamer.Id));
                F.WaitFor(() => PlayerOf(foe).drawUAVlocation);
                Assert.False(PlayerOf(mate).drawUAVlocation);

                F.OnGame(() => PlayerTeamMessage.Send(mate.Gamer, Team.One));
                F.WaitFor(() => PlayerOf(mate).Team == Team.One);
                F.OnGame(() => FreeForAllGameMessage.Send(host.Gamer));
                F.WaitFor(() => F.Game.GameMode == GameMode.FreeForAll);
                Assert.Equal(new[] { Team.One, Team.Two, Team.Two, Team.Two }, F.OnGame(() => new[] { F.Game.LocalPlayer.Team, PlayerOf(foe).Team, PlayerOf(mate).Team, PlayerOf(late).Team }));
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
            F.ToMainMenu();
        }

        [Fact]
        public void P6_HighScoresAndStatsFromOtherGamersAreMergedAndOursAreSentAtRoundEnd()
        {
            ALW2HighScoresManager ours = F.Game.HighScores;
            try
            {
                F.ToArena();
                Remote rival = Join("Rival");
                ALW2HighScoresManager theirs = new ALW2HighScoresManager();
                theirs.Scores.Add(new ALW2PlayerStats { GamerTag = "Rival", TotalGamePoints = 12345 });
                theirs.Scores.Add(new ALW2PlayerStats { GamerTag = "Friend", TotalGamePoints = 777 });
                F.OnGame(() => HighScoreMessage.Send(rival.Gamer, theirs));
                F.WaitFor(() => F.Game.HighScores.Scores.Any(s => s.GamerTag == "Friend"));
                F.OnGame(() => PlayerStatsMessage.Send(rival.Gamer, new ALW2PlayerStats { GamerTag = "Rival", TotalGamePoints = 20000 }));
                F.WaitFor(() => F.Game.HighScores.Scores.Any(s => s.GamerTag == "Rival" && s.TotalGamePoints == 20000));

                F.OnGame(() => F.Game.GameTimeTimer = new OneShotTimer(TimeSpan.Zero));
                Until(() => rival.Saw<PlayerStatsMessage>(m => m.PlayerStats.GamerTag == F.Game.PlayerStats.GamerTag));
            }
            finally
            {
                F.Game.HighScores = ours;
            }
        }

        /// <summary>The gamer leaves with a spawn point grenade out; both must go from the arena.</summary>
        void Leave(Remote r)
        {
            Player gone = PlayerOf(r);
            Grenade spawnPoint = F.OnGame(() =>
            {
                Grenade g = Grenade.Create(gone, GrenadeTypes.Spawn);
                gone.Scene.Children.Add(g);
                gone.Grenades.Add(g);
                r.Session.Dispose();
                return g;
            });
            F.WaitFor(() => gone.Parent == null && spawnPoint.Parent == null);
        }

        public void Dispose()
        {
            F.ToMainMenu();
            F.OnGame(() => _remotes.ForEach(r => r.Session.Dispose()));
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
                Guide.SimulateTrialMode = true;
            }
        }

        Remote Host(string gamertag, int version)
        {
            NetworkSessionProperties properties = new NetworkSessionProperties();
            properties[0] = version;
            properties[1] = 0;
            return Add(() => NetworkSession.Create(NetworkSessionType.PlayerMatch, gamertag, 16, properties));
        }

        /// <summary>Joins the one open session of the game's kind and, unless told not to, says hello as the game itself does.</summary>
        Remote Join(string gamertag, bool hello = true)
        {
            NetworkSessionType type = F.Game.CurrentNetworkSession.SessionType;
            Remote r = Add(() => NetworkSession.Join(NetworkSession.Find(type, null, null).Single(), gamertag));
            if (hello)
                F.OnGame(() => Hello(r, true));
            return r;
        }

        Remote Add(Func<NetworkSession> open)
        {
            Remote r = new Remote { Session = F.OnGame(open) };
            _remotes.Add(r);
            return r;
        }

        static void Hello(Remote r, bool requestResponse)
        {
            PlayerExistsMessage.Send(r.Gamer, new AvatarDescription(new byte[16]), requestResponse, 0.3f);
        }

        Player PlayerOf(Remote r)
        {
            return F.OnGame(() =>
            {
                NetworkSession session = F.Game.CurrentNetworkSession;
                NetworkGamer gamer = session == null ? null : session.AllGamers.FirstOrDefault(g => g.Id == r.Gamer.Id);
                return gamer == null ? null : gamer.Tag as Player;
            });
        }

        /// <summary>Waits for the condition while the remote gamers read what reached them.</summary>
        void Until(Func<bool> condition)
        {
            F.WaitFor(() =>
            {
                F.OnGame(() =>
                {
                    foreach (Remote r in _remotes.Where(r => !r.Session.IsDisposed))
                    {
                        r.Session.Update();
                        while (r.Gamer.IsDataAvailable)
                            r.Got.Add(Message.Receive(r.Gamer));
                    }
                });
                return condition();
            });
        }

        static string Description(Screen dialog)
        {
            return (string)typeof(DialogScreen).GetField("_description", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

    }
}
