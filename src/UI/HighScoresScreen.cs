/*
 * Draws the high-score table over whatever lies beneath it, and pops itself when B or Back is
 * pressed. Each draw measures sample strings to size three columns, Rank, Player and Score, and
 * centres the table horizontally. It lists at most the first 16 stored scores and shows rows whose
 * gamertag matches the selected signed-in player in red. A red footer at the bottom of the
 * title-safe area shows that player's gamertag with the total from the game's own PlayerStats. If
 * no gamer is signed in at the selected index, only the header row is drawn.
 */
using System.Text;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using DRARAVAN.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class HighScoresScreen : Screen
    {
        #region Fields

        private AvatarLaserWars2Game _game;
        private SpriteFont _UIFont;
        /// <summary>
        /// Reused on every draw to hold score numbers, so no new string is built per row per frame.
        /// </summary>
        private StringBuilder _builder = new StringBuilder();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="game">A reference to the game.</param>
        public HighScoresScreen(AvatarLaserWars2Game game)
            : base(true, false)
        {
            _game = game;
            _UIFont = _game._medFont;
        }

        #endregion

        #region Input Handling

        /// <summary>
        /// Handle input.
        /// </summary>
        /// <param name="controller">The controller to use.</param>
        /// <param name="gameTime">A GameTime describing the time passed.</param>
        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            ControllerButtons states = controller.PressedButtons;

            // Either B or Back closes the screen. Base input handling still runs afterwards.
            if (states.B || controller.PressedButtons.Back)
            {
                PopMe();
            }

            base.OnPlayerInput(controller, gameTime);
        }

        #endregion

        /// <summary>
        /// Draw the screen.
        /// </summary>
        /// <param name="device">The GraphicsDevice to draw to.</param>
        /// <param name="spriteBatch">The SpriteBatch to draw sprites to.</param>
        /// <param name="gameTime">A GameTime describing the time passed.</param>
        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch,
            GameTime gameTime)
        {
            Viewport viewport = device.Viewport;
            Rectangle titleSafeRect = viewport.TitleSafeArea;

            // Slot 0 is the Player column's x offset and slot 1 is the cumulative Score offset,
            // while slot 2 holds only the width of "999 ". For example, widths of 60, 400 and 50
            // give slots {60, 460, 50} and an xStart of 510, so a 1280-wide viewport gives an xPos
            // of 385.
            float[] measurmentSizes = new float[3];
            float xStart = 0;
            xStart += measurmentSizes[0] = _UIFont.MeasureString("Rank ").X;
            measurmentSizes[1] = xStart += _UIFont.MeasureString("XXXXXXXXXXXXXXXXXXXX ").X;
            xStart += measurmentSizes[2] = _UIFont.MeasureString("999 ").X;
            float xPos = (viewport.Width - xStart) / 2;

            spriteBatch.Begin();

            float yPos = titleSafeRect.Top;

            DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, "Rank", new Vector2(xPos, yPos), Color.Orange, Color.Black, 2);
            DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, "Player", new Vector2(xPos + measurmentSizes[0], yPos), Color.Orange, Color.Black, 2);
            DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, "Score", new Vector2(xPos + measurmentSizes[1], yPos), Color.Orange, Color.Black, 2);

            yPos += _UIFont.LineSpacing;

            // Caps the list at 16 rows. With no scores stored, only the header and footer appear.
            int maxIterations = System.Math.Min(16, _game.HighScores.Scores.Count);
            // Gamer.SignedInGamers returns null when nobody is signed in at that index, and the
            // null check then skips all rows and the footer.
            Gamer player = Gamer.SignedInGamers[SelectedPlayerIndex.Value];
            if (player != null)
            {
                for (int i = 0; i < maxIterations; i++)
                {
                    ALW2PlayerStats thisScore = _game.HighScores.Scores[i];
                    int index = i + 1;
                    // Uses C# string equality, which is ordinal and case-sensitive, so several
                    // rows may be highlighted if the same gamertag appears more than once.
                    bool myScore = thisScore.GamerTag == player.Gamertag;

                    DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, index.ToString(), new Vector2(xPos, yPos),
                        myScore ? Color.Red : Color.White, Color.Black, 2);

                    DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, thisScore.GamerTag, new Vector2(xPos + measurmentSizes[0], yPos),
                        myScore ? Color.Red : Color.White, Color.Black, 2);

                    // Clears the shared builder before refilling it with this row's total.
                    _builder.Length = 0;
                    _builder.Concat(thisScore.TotalGamePoints);
                    DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, _builder, new Vector2(xPos + measurmentSizes[1], yPos),
                        myScore ? Color.Red : Color.White, Color.Black, 2);

                    yPos += _UIFont.LineSpacing;
                }

                // The footer is pinned one line above the title-safe bottom, independent of how
                // many rows were drawn above.
                yPos = titleSafeRect.Bottom - _UIFont.LineSpacing;
                DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, "-", new Vector2(xPos, yPos), Color.Red, Color.Black, 2);
                DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, player.Gamertag, new Vector2(xPos + measurmentSizes[0], yPos),
                    Color.Red, Color.Black, 2);

                _builder.Length = 0;
                // The footer uses the current PlayerStats total, not a value looked up in the
                // high-score list.
                _builder.Concat(_game.PlayerStats.TotalGamePoints);
                DrawingTools.DrawOutlinedText(spriteBatch, _UIFont, _builder, new Vector2(xPos + measurmentSizes[1], yPos),
                    Color.Red, Color.Black, 2);
            }

            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
