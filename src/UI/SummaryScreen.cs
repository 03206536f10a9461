/*
 * Shows the round scoreboard. Each update rebuilds a sorted player list from the network session's
 * gamer tags, along with the team totals and the high-score array, and advances a one-shot review
 * timer. Once that timer has expired during Review, the host starts the next round and broadcasts
 * the game state. Input depends on the state. Start always opens the in-game menu. During Playing,
 * A, B or Back close the board. Otherwise X opens the loadout screen, and in ReadyToRespawn A
 * respawns the player, clears the perk and colour flags and closes the board. All text is
 * assembled in one shared StringBuilder that is cleared before each use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using DRARAVAN.Text;
using DRARAVAN.Timers;
using DRARAVAN.AvatarLaserWars2.Net;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class SummaryScreen : Screen
    {
        /// <summary>
        /// Taken from the singleton when the field is initialised, before the constructor body
        /// runs.
        /// </summary>
        AvatarLaserWars2Game _game = AvatarLaserWars2Game.Instance;
        List<Player> _players = new List<Player>();
        /// <summary>
        /// Holds at least four entries; slots without a player are filled with 0.
        /// </summary>
        int[] _highScores = new int[4];
        int _team1Points;
        int _team2Points;
        StringBuilder _builder = new StringBuilder();

        static readonly string[] _columns = new string[] { "Points", "Kills", "Deaths", "Assists" };

        public static TimeSpan SummaryTime
        {
            get { return TimeSpan.FromSeconds(30); }
        }

        public OneShotTimer Timer { get; set; }

        /// <summary>
        /// This can go negative once elapsed time passes MaxTime. AppendTime clamps negative values
        /// to 0:00 for display.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get { return Timer.MaxTime - Timer.ElaspedTime; }
        }

        public bool SendEquipGunMessage
        {
            // This is computed on every read rather than stored. It is true whenever the local
            // player's gun differs from the HUD's active gun.
            get { return _game.LocalPlayer.CurrentGun != _game.GameScreen.HUD.ActiveGun; }
        }

        /// <summary>
        /// PerksMenu sets this when the perk changes, and a respawn from this screen clears it.
        /// </summary>
        public bool SendPerkMessage { get; set; }

        public bool SendColorMessage { get; set; }

        public int[] HighScores
        {
            get { return _highScores; }
        }

        public int Team1Points
        {
            get { return _team1Points; }
        }

        public int Team2Points
        {
            get { return _team2Points; }
        }

        public SummaryScreen()
            : base(true, false)
        {
            // The timer starts with a zero duration until a new one is assigned through the public
            // setter.
            Timer = new OneShotTimer(TimeSpan.Zero);
        }

        public void PopulatePlayerScores()
        {
            _players.Clear();
            _team1Points = 0;
            _team2Points = 0;

            NetworkSession session = _game.CurrentNetworkSession;
            if (session != null)
            {
                for (int i = 0; i < session.AllGamers.Count; i++)
                {
                    // Gamers whose Tag is not a Player are skipped entirely.
                    Player player = session.AllGamers[i].Tag as Player;
                    if (player == null)
                        continue;

                    _players.Add(player);
                    // Any team other than Team.One counts toward team 2. The totals are summed in
                    // every game mode, not only in team games.
                    if (player.Team == Team.One)
                        _team1Points += player.Points;
                    else
                        _team2Points += player.Points;
                }
            }

            // Players are sorted by points, highest first, and ties are broken by ascending gamer
            // Id so the order stays fixed from frame to frame. For example, A with 10 points and
            // Id 3 and B with 10 points and Id 1 gives B first.
            _players.Sort(delegate(Player a, Player b)
            {
                if (a.Points != b.Points)
                    return b.Points.CompareTo(a.Points);
                return a.Gamer.Id.CompareTo(b.Gamer.Id);
            });

            // The array size is max(4, player count). With 2 players the result is [p1, p2, 0, 0];
            // with 6 players it has 6 entries. The array is only reallocated when that size
            // changes.
            int count = Math.Max(4, _players.Count);
            if (_highScores.Length != count)
                _highScores = new int[count];
            for (int i = 0; i < count; i++)
            {
                _highScores[i] = i < _players.Count ? _players[i].Points : 0;
            }
        }

        /// <summary>
        /// Order matters here. The HUD round restarts, the state becomes ReadyToRespawn, a fresh
        /// game clock of GameTimeLength is created, and only then is the new state sent over the
        /// network.
        /// </summary>
        void StartNextRound()
        {
            _game.GameScreen.HUD.StartRound();
            _game.CurrentGameState = GameState.ReadyToRespawn;
            _game.GameTimeTimer = new OneShotTimer(AvatarLaserWars2Game.GameTimeLength);
            GameStateMessage.Send(_game.MyNetworkGamer);
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            GameState state = _game.CurrentGameState;

            // Start is checked first, so it wins over any other button pressed in the same frame.
            if (controller.PressedButtons.Start)
            {
                _game.GameScreen.ShowInGameMenu();
            }
            else if (state == GameState.Playing)
            {
                if (controller.PressedButtons.A || controller.PressedButtons.B || controller.PressedButtons.Back)
                {
                    SoundManager.Instance.PlayInstance("Click");
                    PopMe();
                }
            }
            else if (controller.PressedButtons.X)
            {
                SoundManager.Instance.PlayInstance("Click");
                _game.GameScreen.ShowEquipScreen();
            }
            else if (controller.PressedButtons.A && state == GameState.ReadyToRespawn)
            {
                SoundManager.Instance.PlayInstance("Click");
                _game.GameScreen.HUD.RespawnPlayer();
                SendPerkMessage = false;
                SendColorMessage = false;
                PopMe();
            }

            base.OnPlayerInput(controller, gameTime);
        }

        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            // The scores are rebuilt every frame, so the board stays live while it is shown.
            PopulatePlayerScores();

            // The timer only advances until it expires. After that, every update checks the state,
            // and only the host starts the next round from here.
            if (!Timer.Expired)
            {
                Timer.Update(gameTime.ElapsedGameTime);
            }
            else if (_game.CurrentGameState == GameState.Review && _game.MyNetworkGamer != null && _game.MyNetworkGamer.IsHost)
            {
                StartNextRound();
            }

            base.OnUpdate(game, gameTime);
        }

        /// <summary>
        /// Rounds up to whole seconds, so 0.2 seconds left still shows a 1-second remainder, and
        /// negative times clamp to 0. For example, 75.3 seconds becomes 76, which is appended as
        /// minutes 1 and seconds 16.
        /// </summary>
        void AppendTime(TimeSpan time)
        {
            int seconds = Math.Max(0, (int)Math.Ceiling(time.TotalSeconds));
            _builder.Concat(seconds / 60);
            _builder.Append(':');
            _builder.Concat(seconds % 60, 2);
        }

        /// <summary>
        /// This clears the shared builder first, so any text built before the call is lost.
        /// </summary>
        void DrawNumber(SpriteBatch spriteBatch, SpriteFont font, int value, Vector2 pos, Color color)
        {
            _builder.Length = 0;
            _builder.Concat(value);
            DrawingTools.DrawOutlinedText(spriteBatch, font, _builder, pos, color, Color.Black, 1);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle titleSafe = device.Viewport.TitleSafeArea;
            SpriteFont font = _game._medFont;
            bool teams = _game.GameMode == GameMode.TeamDeathmatch;
            GameState state = _game.CurrentGameState;

            spriteBatch.Begin();
            // Draws a 60% black overlay across the whole viewport.
            spriteBatch.Draw(_game.DummyTexture, new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), new Color(0f, 0f, 0f, .6f));

            // title and clock
            string title = teams ? "Team Deathmatch" : "Free For All";
            Vector2 pos = new Vector2(titleSafe.Center.X - _game._largeSpaceFont.MeasureString(title).X / 2, titleSafe.Top + 20);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, title, pos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            _builder.Length = 0;
            if (state == GameState.Review)
            {
                _builder.Append("Round Over - Next Round In ");
                AppendTime(TimeLeft);
            }
            else
            {
                _builder.Append("Time Left ");
                AppendTime(_game.GameTimeLeft);
            }
            pos = new Vector2(titleSafe.Center.X - font.MeasureString(_builder).X / 2, pos.Y + _game._largeSpaceFont.LineSpacing);
            DrawingTools.DrawOutlinedText(spriteBatch, font, _builder, pos, ALW2Colors.MenuBurntOrange, Color.Black, 1);

            // score table
            float nameWidth = font.MeasureString("XXXXXXXXXXXXXXX").X;
            float columnWidth = font.MeasureString("Assists  ").X;
            // The table width is 70 pixels for the position number and rank icon, plus the name
            // width, plus four measured columns, and the table is centred on that width. The
            // column width is measured from "Assists" with trailing spaces, which adds a gap
            // between columns.
            float left = titleSafe.Center.X - (70 + nameWidth + columnWidth * _columns.Length) / 2;
            pos = new Vector2(left, pos.Y + font.LineSpacing * 1.5f);

            if (teams)
            {
                _builder.Length = 0;
                _builder.Append("Team 1: ");
                _builder.Concat(_team1Points);
                _builder.Append("     Team 2: ");
                _builder.Concat(_team2Points);
                DrawingTools.DrawOutlinedText(spriteBatch, font, _builder, pos, Color.White, Color.Black, 1);
                pos.Y += font.LineSpacing;
            }

            DrawingTools.DrawOutlinedText(spriteBatch, font, "Player", new Vector2(left + 70, pos.Y), ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            for (int c = 0; c < _columns.Length; c++)
            {
                DrawingTools.DrawOutlinedText(spriteBatch, font, _columns[c], new Vector2(left + 70 + nameWidth + columnWidth * c, pos.Y), ALW2Colors.MenuLightTurquoise, Color.Black, 1);
            }
            pos.Y += font.LineSpacing;

            // Rows shrink so all players fit within 420 pixels. For example, 20 players give 420 /
            // 20 = 21 pixels when that is below the font's line spacing. Max(1) prevents a
            // division by zero when there are no players.
            int rowHeight = Math.Min(font.LineSpacing, 420 / Math.Max(1, _players.Count));
            for (int i = 0; i < _players.Count; i++)
            {
                Player player = _players[i];
                Color color = Color.White;
                // The local player's row is orange with a highlight bar. In team games other
                // players are green when on the local team and pink when on the other team;
                // otherwise they are white.
                if (player.IsLocal)
                {
                    color = ALW2Colors.MenuBurntOrange;
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)left - 5, (int)pos.Y + 2, (int)(80 + nameWidth + columnWidth * _columns.Length), rowHeight), new Color(.3f, .3f, .3f, .3f));
                }
                else if (teams)
                {
                    color = player.Team == _game.LocalPlayer.Team ? Color.LightGreen : Color.PaleVioletRed;
                }

                DrawNumber(spriteBatch, font, i + 1, new Vector2(left, pos.Y), color);

                // RankNumber is 1-based. The icon is skipped when the value is out of range or the
                // sprite slot is null.
                int rank = player.RankNumber - 1;
                if (rank >= 0 && rank < RankManager.Sprites.Length && RankManager.Sprites[rank] != null)
                {
                    spriteBatch.Draw(RankManager.Sprites[rank], new Rectangle((int)left + 35, (int)pos.Y + 4, rowHeight - 4, rowHeight - 4), Color.White);
                }

                DrawingTools.DrawOutlinedText(spriteBatch, font, player.Gamer.Gamertag, new Vector2(left + 70, pos.Y), color, Color.Black, 1);

                Vector2 column = new Vector2(left + 70 + nameWidth, pos.Y);
                DrawNumber(spriteBatch, font, player.Points, column, color);
                DrawNumber(spriteBatch, font, player.Kills, column + new Vector2(columnWidth, 0), color);
                DrawNumber(spriteBatch, font, player.Deaths, column + new Vector2(columnWidth * 2, 0), color);
                DrawNumber(spriteBatch, font, player.Assists, column + new Vector2(columnWidth * 3, 0), color);

                pos.Y += rowHeight;
            }

            // rank progress
            RankLevels localRank = RankManager.LocalPlayerRank;
            pos = new Vector2(titleSafe.Left + 40, titleSafe.Bottom - 90);
            spriteBatch.Draw(RankManager.Sprites[(int)localRank], new Rectangle((int)pos.X, (int)pos.Y, 40, 40), Color.White);

            _builder.Length = 0;
            _builder.Append("Level ");
            // The level shown is the rank's enum value plus one.
            _builder.Concat((int)localRank + 1);
            _builder.Append(" ");
            _builder.Append(RankManager.RankString(localRank));
            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, _builder, new Vector2(pos.X + 50, pos.Y), Color.White, Color.Black, 1);

            // For Commander, the progress bar, the XP text and the next-unlock icon are all
            // skipped.
            if (localRank != RankLevels.Commander)
            {
                Rectangle bar = new Rectangle((int)pos.X + 50, (int)pos.Y + 26, 300, 10);
                spriteBatch.Draw(_game.DummyTexture, bar, ALW2Colors.KillstreakBarDarkGray);
                // Integer math multiplies before dividing. For example, 300 * 250 / 1000 gives a
                // 75-pixel fill. Max(1) guards against zero points between ranks.
                bar.Width = bar.Width * RankManager.LocalPlayerPointsIntoCurrentRank / Math.Max(1, RankManager.LocalPlayerPointsBetweenRanks);
                spriteBatch.Draw(_game.DummyTexture, bar, ALW2Colors.MenuLightTurquoise);

                _builder.Length = 0;
                _builder.Concat(RankManager.LocalPlayerPointsNeededForNextRank);
                _builder.Append(" XP To Next Rank");
                DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, _builder, new Vector2(pos.X + 360, pos.Y + 18), Color.White, Color.Black, 1);

                Sprite next = RankManager.NextUnlock(localRank);
                if (next != null)
                {
                    // The unlock icon is placed 10 pixels past the end of the measured XP text.
                    spriteBatch.Draw(next, new Rectangle((int)(pos.X + 370 + _game._smallFont.MeasureString(_builder).X), (int)pos.Y, 40, 40), Color.White);
                }
            }

            // buttons
            _builder.Length = 0;
            // These button hints mirror the state checks in OnPlayerInput.
            if (state == GameState.Playing)
            {
                _builder.Append("B: Back");
            }
            else
            {
                if (state == GameState.ReadyToRespawn)
                    _builder.Append("A: Spawn     ");
                _builder.Append("X: Loadout");
            }
            Vector2 size = _game._smallFont.MeasureString(_builder);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, _builder, new Vector2(titleSafe.Right - size.X - 20, titleSafe.Bottom - size.Y - 10), Color.White, Color.Black, 1);

            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
