/*
 * Tracks the local player's kill streak rewards: which ones the player has picked, how many of
 * each are banked, which one is selected, and how many kills the current life has built up toward
 * the next. KillStreaksChosen and NumberOfKillStreaksEarned are parallel lists that every add,
 * insert and remove in this class changes together, so they stay the same length, and
 * ActiveKillStreak indexes both. AddKill banks a reward when the streak count hits a chosen
 * reward's required kills. UseKillStreak spends the selected reward by starting local timers or
 * sending network messages, and ProcessMessage applies those messages when they arrive. Draw shows
 * the first three chosen rewards as a stack of icons with a progress bar, plus a short notice
 * after a reward is used. The static tables give each reward's icon, unlock rank and kill cost,
 * indexed by the enum's integer value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Timers;
using DRARAVAN.Input;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Text;

namespace DRARAVAN.AvatarLaserWars2
{
    /// <summary>
    /// Manages all kill streak rewards: tracking which reward(s) have been earned so far,
    /// using those rewards, and drawing reward information to the screen.
    /// </summary>
    public class KillStreakManager
    {
        /// <summary>
        /// A list of chosen kill rewards.
        /// NumberOfKillStreaksEarned[x] corresponds to the number of instances
        /// of the KillStreaksChosen[x] reward have been earned.
        /// </summary>
        public List<KillStreaks> KillStreaksChosen = new List<KillStreaks>();

        /// <summary>
        /// A way to count how many of each reward has been earned
        /// </summary>
        public List<int> NumberOfKillStreaksEarned = new List<int>();

        /// <summary>
        /// Number of consecutive kills without dying
        /// </summary>
        private int NumberOfKills = 0;

        /// <summary>
        /// The index to the next kill reward
        /// </summary>
        private int ActiveKillStreak = 0;

        /// <summary>
        /// Reference to the main game
        /// </summary>
        private AvatarLaserWars2Game _game;

        /// <summary>
        /// Font used to draw kill reward collected text
        /// </summary>
        private SpriteFont _medFont;

        /// <summary>
        /// Timer for displaying message that reward was deployed
        /// </summary>
        private OneShotTimer drawKillStreakUsedTimer = new OneShotTimer(TimeSpan.FromSeconds(5));

        /// <summary>
        /// A list of reward sprites corresponding to KillStreaks enum ordinal
        /// </summary>
        static public Sprite[] Sprites = new Sprite[(int)KillStreaks.Count];

        /// <summary>
        /// Lowest player rank that reward can be unlocked
        /// </summary>
        static public RankLevels[] UnlockRanks = new RankLevels[(int)KillStreaks.Count];

        /// <summary>
        /// Number of kills needed to unlock a reward, corresponds to KillStreaks enum ordinal
        /// </summary>
        static private int[] KillsPerKillstreak = new int[(int)KillStreaks.Count];

        /// <summary>
        /// String buffer for kill string message
        /// </summary>
        private string killStreakUsedStr;

        /// <summary>
        /// String buffer for displaying string constraints
        /// </summary>
        StringBuilder sbuilder = new StringBuilder();

        /// <summary>
        /// Runs once before the class is first used, so AvatarLaserWars2Game.Instance and its
        /// _uiSprites entries must already be set up by then. Any KillStreaks value not assigned
        /// below keeps a null sprite, a default rank and a zero kill cost.
        /// </summary>
        static KillStreakManager()
        {
            // Each slot is indexed by the enum value cast to int, the same indexing Draw uses to
            // pick a chosen reward's icon.
            Sprites[(int)KillStreaks.Ammo] = AvatarLaserWars2Game.Instance._uiSprites["AmmoRefill"];
            Sprites[(int)KillStreaks.UAV] = AvatarLaserWars2Game.Instance._uiSprites["UAV"];
            Sprites[(int)KillStreaks.Teleport] = AvatarLaserWars2Game.Instance._uiSprites["Teleport"];
            Sprites[(int)KillStreaks.Armor] = AvatarLaserWars2Game.Instance._uiSprites["Armor"];
            Sprites[(int)KillStreaks.RunFaster] = AvatarLaserWars2Game.Instance._uiSprites["RunFaster"];
            Sprites[(int)KillStreaks.CounterUAV] = AvatarLaserWars2Game.Instance._uiSprites["CounterUAV"];
            Sprites[(int)KillStreaks.Shield] = AvatarLaserWars2Game.Instance._uiSprites["Shield"];
            Sprites[(int)KillStreaks.ReflectShots] = AvatarLaserWars2Game.Instance._uiSprites["ReflectShots"];
            Sprites[(int)KillStreaks.AdvancedUAV] = AvatarLaserWars2Game.Instance._uiSprites["AdvancedUAV"];
            Sprites[(int)KillStreaks.OpticCamo] = AvatarLaserWars2Game.Instance._uiSprites["OpticCamo"];
            Sprites[(int)KillStreaks.MicroGrav] = AvatarLaserWars2Game.Instance._uiSprites["MicroGrav"];
            Sprites[(int)KillStreaks.TeamAmmo] = AvatarLaserWars2Game.Instance._uiSprites["TeamAmmo"];
            Sprites[(int)KillStreaks.TeamArmor] = AvatarLaserWars2Game.Instance._uiSprites["TeamArmor"];

            // Rank at which each reward unlocks; KillstreakUnlockString reads this table to build
            // its text.
            UnlockRanks[(int)KillStreaks.Ammo] = RankLevels.Major;
            UnlockRanks[(int)KillStreaks.UAV] = RankLevels.MasterSergeant;
            UnlockRanks[(int)KillStreaks.Teleport] = RankLevels.FirstSergeant2;
            UnlockRanks[(int)KillStreaks.Armor] = RankLevels.Private;
            UnlockRanks[(int)KillStreaks.RunFaster] = RankLevels.Private;
            UnlockRanks[(int)KillStreaks.CounterUAV] = RankLevels.FirstSergeant;
            UnlockRanks[(int)KillStreaks.Shield] = RankLevels.Private;
            UnlockRanks[(int)KillStreaks.ReflectShots] = RankLevels.SecondLieutenant2;
            UnlockRanks[(int)KillStreaks.AdvancedUAV] = RankLevels.General;
            UnlockRanks[(int)KillStreaks.OpticCamo] = RankLevels.SergeantMajor2;
            UnlockRanks[(int)KillStreaks.MicroGrav] = RankLevels.Commander;
            UnlockRanks[(int)KillStreaks.TeamAmmo] = RankLevels.Colonel2;
            UnlockRanks[(int)KillStreaks.TeamArmor] = RankLevels.General2;

            // Kill costs. AddKill compares these with the streak count for exact equality, and the
            // insert rules in AddKillStreak and AddKillStreakFromPlayerStats order the chosen list
            // by them. The Tags Needed numbers in KillstreakDefinitionString repeat these values,
            // so a change here needs the same change there.
            KillsPerKillstreak[(int)KillStreaks.Ammo] =
            KillsPerKillstreak[(int)KillStreaks.UAV] =
            KillsPerKillstreak[(int)KillStreaks.RunFaster] = 3;

            KillsPerKillstreak[(int)KillStreaks.Teleport] =
            KillsPerKillstreak[(int)KillStreaks.Armor] =
            KillsPerKillstreak[(int)KillStreaks.TeamAmmo] =
            KillsPerKillstreak[(int)KillStreaks.OpticCamo] = 4;

            KillsPerKillstreak[(int)KillStreaks.CounterUAV] =
            KillsPerKillstreak[(int)KillStreaks.Shield] =
            KillsPerKillstreak[(int)KillStreaks.ReflectShots] =
            KillsPerKillstreak[(int)KillStreaks.TeamArmor] = 5;

            KillsPerKillstreak[(int)KillStreaks.AdvancedUAV] = 6;
            KillsPerKillstreak[(int)KillStreaks.MicroGrav] = 7;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public KillStreakManager()
        {
            // Advances the notice timer by its full five seconds before any reward has been used,
            // so it reads as expired and the notice branch in Draw is skipped while
            // killStreakUsedStr is still unset.
            drawKillStreakUsedTimer.Update(TimeSpan.FromSeconds(5));

            // Cached game singleton; every other member reaches player stats, the local player,
            // the HUD and the network session through it.
            _game = AvatarLaserWars2Game.Instance;
            // The notice text in Draw is measured and drawn with the game's small font.
            _medFont = _game._smallFont;

            // Rebuilds the chosen list from the saved stats. AddKillStreakFromPlayerStats is used
            // here because AddKillStreak would append each entry to KillstreaksList again, growing
            // the very list this loop reads by Count.
            for (int x = 0; x < _game.PlayerStats.KillstreaksList.Count; x++)
            {
                AddKillStreakFromPlayerStats(_game.PlayerStats.KillstreaksList[x]);
            }
        }

        /// <summary>
        /// Reset
        /// </summary>
        public void Reset()
        {
            // Clears only the current streak. The banked counts in NumberOfKillStreaksEarned
            // survive, so rewards earned earlier can still be used afterwards; NewGameReset is the
            // path that clears those too.
            NumberOfKills = 0;
            
            // With zero or one reward chosen there is nothing to pick between, so selection goes
            // back to index 0. Returning here also keeps the index into NumberOfKillStreaksEarned
            // below from running on an empty list.
            if (KillStreaksChosen.Count <= 1)
            {
                ActiveKillStreak = 0;
                return;
            }
            else
            {
                // Clamps the selection after the list has shrunk, for example after
                // RemoveKillStreak: with ActiveKillStreak at 2 and two rewards left, it becomes 1.
                if (ActiveKillStreak > (KillStreaksChosen.Count - 1))
                {
                    ActiveKillStreak = KillStreaksChosen.Count - 1;
                }
            }

            // If the selected reward has nothing banked, NextKillStreak moves the selection toward
            // one that does.
            if (NumberOfKillStreaksEarned[ActiveKillStreak] == 0)
            {
                NextKillStreak();
            }
        }

        /// <summary>
        /// Reset values for new game when joining another game,
        /// this is so the player isn't penalized for not using kill streaks
        /// </summary>
        public void NewGameReset()
        {
            // Zeroes every banked count but keeps the chosen rewards and their order.
            for (int x = 0; x < NumberOfKillStreaksEarned.Count; x++)
            {
                NumberOfKillStreaksEarned[x] = 0;
            }

            // Expires the notice timer again so a message left over from the previous game is not
            // drawn.
            drawKillStreakUsedTimer.Update(TimeSpan.FromSeconds(5));
            
            // Reset then zeroes the streak and settles the selection; with every count now zero,
            // its call to NextKillStreak only cycles the index.
            Reset();
        }

        /// <summary>
        /// Loop through the available kill streaks.
        /// Continue looping until a kill streak with a count greater than 0 is found.
        /// </summary>
        public void NextKillStreak()
        {
            // Guards the modulo below, which would divide by zero on an empty list.
            if (KillStreaksChosen.Count == 0)
            {
                return;
            }

            // Steps forward with wraparound, then steps up to two more times while the entry it
            // lands on has nothing banked. That is three steps at most, matching the three slots
            // Draw shows. With counts [0, 2, 0] and the selection at 0, one step lands on 1, which
            // has a count, so it stops there. With two entries and nothing banked, 0 goes to 1,
            // then 0, then 1, so it can stop on an empty entry; UseKillStreak checks for that
            // before spending.
            ActiveKillStreak = (ActiveKillStreak + 1) % KillStreaksChosen.Count;

            if (NumberOfKillStreaksEarned[ActiveKillStreak] == 0)
            {
                ActiveKillStreak = (ActiveKillStreak + 1) % KillStreaksChosen.Count;

                if (NumberOfKillStreaksEarned[ActiveKillStreak] == 0)
                {
                    ActiveKillStreak = (ActiveKillStreak + 1) % KillStreaksChosen.Count;
                }
            }
        }

        /// <summary>
        /// Increment the total number of kills. 
        /// Note: This is the number of kills without dying (not to be confused with each individual reward types kill count). 
        /// If total kills is equal to a reward's specific kill streak count, then declare that reward earned.
        /// </summary>
        public void AddKill()
        {
            // Counts consecutive kills. Reset clears it on a new life, and the code below restarts
            // it after the last chosen reward is earned.
            NumberOfKills++;

            // Records the best streak in the saved stats. This happens before the restart below,
            // so the value written is the count actually reached.
            if (_game.PlayerStats.HighestKillStreak < NumberOfKills)
            {
                _game.PlayerStats.HighestKillStreak = NumberOfKills;
            }

            // Hardline gives a one-kill head start: the comparison below uses one more than the
            // real count, so a 3-kill reward is earned on the second kill.
            int killsToUse = NumberOfKills;

            if (_game.LocalPlayer.Perk == Perks.Hardline)
            {
                killsToUse++;
            }

            // Walks the chosen list in order and banks only the first reward whose cost equals the
            // adjusted count exactly. The break means one reward per kill, even if two chosen
            // rewards share a cost. With costs [3, 4, 5] and no Hardline, kills 3, 4 and 5 bank
            // index 0, 1 and 2 in turn.
            for (int ks = 0; ks < KillStreaksChosen.Count; ks++)
            {
                if (KillsPerKillstreak[(int)KillStreaksChosen[ks]] == killsToUse)
                {
                    NumberOfKillStreaksEarned[ks]++;
                    // Selecting the newly earned reward lets the next UseKillStreak spend it right
                    // away.
                    ActiveKillStreak = ks;

                    // Earning the last entry restarts the streak, so the cycle can run again
                    // within the same life. With costs [3, 4, 5] and Hardline, the fourth kill
                    // gives an adjusted count of 5, banks index 2 and sets the count back to 0.
                    if (ks == KillStreaksChosen.Count - 1)
                    {
                        NumberOfKills = 0;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Add kill streak from player stats info
        /// </summary>
        /// <param name="killstreak"></param>
        public void AddKillStreakFromPlayerStats(KillStreaks killstreak)
        {           
            // Only the first two positions are compared. A reward cheaper than the first goes to
            // the front; otherwise one cheaper than the second goes to index 1; otherwise it is
            // appended, so ties go after the existing entry. Adding Shield (5), Ammo (3) and
            // OpticCamo (4) in that order gives [Ammo, OpticCamo, Shield]. Both lists receive the
            // same insert so their indices stay paired, and the new entry starts with nothing
            // banked.
            if ((KillStreaksChosen.Count >= 1) && (KillsPerKillstreak[(int)killstreak] < KillsPerKillstreak[(int)KillStreaksChosen[0]]))
            {
                KillStreaksChosen.Insert(0, killstreak);
                NumberOfKillStreaksEarned.Insert(0, 0);
            }
            else if ((KillStreaksChosen.Count >= 2) && (KillsPerKillstreak[(int)killstreak] < KillsPerKillstreak[(int)KillStreaksChosen[1]]))
            {
                KillStreaksChosen.Insert(1, killstreak);
                NumberOfKillStreaksEarned.Insert(1, 0);
            }
            else
            {
                KillStreaksChosen.Add(killstreak);
                NumberOfKillStreaksEarned.Add(0);
            }
        }

        /// <summary>
        /// Add kill streak
        /// </summary>
        /// <param name="killstreak"></param>
        public void AddKillStreak(KillStreaks killstreak)
        {
            // Unlike AddKillStreakFromPlayerStats, this also records the choice in the saved
            // stats; the placement below follows the same three rules.
            _game.PlayerStats.KillstreaksList.Add(killstreak);

            if ((KillStreaksChosen.Count >= 1) && (KillsPerKillstreak[(int)killstreak] < KillsPerKillstreak[(int)KillStreaksChosen[0]])) 
            {
                KillStreaksChosen.Insert(0, killstreak);
                NumberOfKillStreaksEarned.Insert(0, 0);
            }
            else if ((KillStreaksChosen.Count >= 2) && (KillsPerKillstreak[(int)killstreak] < KillsPerKillstreak[(int)KillStreaksChosen[1]]))
            {
                KillStreaksChosen.Insert(1, killstreak);
                NumberOfKillStreaksEarned.Insert(1, 0);
            }
            else
            {
                KillStreaksChosen.Add(killstreak);
                NumberOfKillStreaksEarned.Add(0);
            }
        }

        /// <summary>
        /// Remove kill streak
        /// </summary>
        /// <param name="killstreak"></param>
        /// <returns></returns>
        public bool RemoveKillStreak(KillStreaks killstreak)
        {
            // Looks up the first matching entry; a reward that was not chosen returns false and
            // changes nothing.
            int index = KillStreaksChosen.IndexOf(killstreak);
            if (index != -1)
            {
                // Removes the reward from the saved stats and the paired entries from both lists,
                // dropping any count banked for it. ActiveKillStreak is left as it is; Reset is
                // where it gets clamped to the shortened list.
                _game.PlayerStats.KillstreaksList.Remove(killstreak);
                NumberOfKillStreaksEarned.RemoveAt(index);
                KillStreaksChosen.RemoveAt(index);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw the available kill rewards to the game screen
        /// </summary>
        public void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            // All placement is relative to the viewport's title-safe area: the reward stack is
            // anchored at its bottom-right corner and the notice at its bottom centre.
            Rectangle safeArea = device.Viewport.TitleSafeArea;
            if (!drawKillStreakUsedTimer.Expired)
            {
                // The notice timer is advanced only here, by the frame's elapsed game time, so the
                // five-second notice counts down only while Draw is being called.
                drawKillStreakUsedTimer.Update(gameTime.ElapsedGameTime);
                Vector2 size = _medFont.MeasureString(killStreakUsedStr);
                // Centres the text horizontally by subtracting half its measured width, and places
                // it 150 pixels above the safe area's bottom edge.
                Vector2 position = new Vector2(safeArea.Center.X - size.X / 2.0f, safeArea.Bottom - 150);
                DrawingTools.DrawOutlinedText(
                    spriteBatch, 
                    _medFont, 
                    killStreakUsedStr, 
                    position, 
                    Color.White, 
                    Color.Black, 
                    1);
            }

            // Slot 0's 25-pixel icon sits 55 pixels left of and 60 pixels above the safe area's
            // bottom-right corner, and each later slot moves up 30 pixels. The 12-by-4 progress
            // segments sit to the right of the icons, each one 8 pixels above the last. barLoc is
            // shared by all three slots, so their segments stack into one continuous bar.
            Rectangle location = new Rectangle(safeArea.Right - 55, safeArea.Bottom - 60, 25, 25);
            Rectangle barLoc = new Rectangle(safeArea.Right - 15, safeArea.Bottom - 39, 12, 4);
            if (KillStreaksChosen.Count > 0)
            {
                // Draw kill streak box
                if (ActiveKillStreak == 0 && NumberOfKillStreaksEarned[0] > 0)
                {
                    // An orange 29-pixel square, 2 pixels larger than the icon on each side, is
                    // drawn first so it shows as a frame around the selected reward, but only
                    // while that reward has something banked.
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(location.X - 2, location.Y - 2, 29, 29), ALW2Colors.MenuBurntOrange);
                }

                // Icon for the first chosen reward, looked up by its enum value.
                spriteBatch.Draw(Sprites[(int)(KillStreaksChosen[0])], location, Color.White);
                if (NumberOfKillStreaksEarned[0] == 0)
                {
                    // Half-transparent black over the icon dims a reward with nothing banked.
                    spriteBatch.Draw(_game.DummyTexture, location, new Color(0.0f, 0.0f, 0.0f, 0.5f));
                }

                // Draw kill streak bar (kill vs needed killed)
                for (int x = _game.LocalPlayer.Perk == Perks.Hardline ? 1 : 0; x < KillsPerKillstreak[(int)KillStreaksChosen[0]]; x++)
                {
                    // Draws one segment per kill of slot 0's cost, each lit once NumberOfKills
                    // reaches that kill. Hardline starts the loop at 1 and drops the +1 offset, so
                    // one fewer segment is drawn and each lights a kill earlier. With a cost of 3,
                    // the segments light at 1, 2 and 3 kills without Hardline; with Hardline two
                    // segments light at 1 and 2 kills, matching the earlier reward in AddKill.
                    int negHardline = _game.LocalPlayer.Perk == Perks.Hardline ? 0 : 1;
                    if (NumberOfKills >= x + negHardline)
                    {
                        spriteBatch.Draw(_game.DummyTexture, barLoc, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(_game.DummyTexture, barLoc, ALW2Colors.KillstreakBarDarkGray);
                    }
                    barLoc.Y -= 8;
                }

                // The arrow marks the slot the streak is working toward. It shows beside slot 0
                // until the count reaches slot 0's cost, less one with Hardline.
                int negativeHardline = _game.LocalPlayer.Perk == Perks.Hardline ? 1 : 0;
                if (NumberOfKills < KillsPerKillstreak[(int)KillStreaksChosen[0]] - negativeHardline)
                {
                    DrawingTools.DrawOutlinedText(
                        spriteBatch, 
                        _game._smallFont, 
                        ">", 
                        new Vector2(location.X + 27, location.Y + 3), 
                        Color.White, 
                        Color.Black, 
                        1);
                }
            }

            // Get new box location
            location.Y -= 30;

            if (KillStreaksChosen.Count > 1)
            {
                // Draw kill streak box
                if (ActiveKillStreak == 1 && NumberOfKillStreaksEarned[1] > 0)
                {
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(location.X - 2, location.Y - 2, 29, 29), ALW2Colors.MenuBurntOrange);
                }

                spriteBatch.Draw(Sprites[(int)(KillStreaksChosen[1])], location, Color.White);
                if (NumberOfKillStreaksEarned[1] == 0)
                {
                    spriteBatch.Draw(_game.DummyTexture, location, new Color(0.0f, 0.0f, 0.0f, 0.5f));
                }

                int negativeHardline = _game.LocalPlayer.Perk == Perks.Hardline ? 1 : 0;
                // Slot 1's segments appear only once slot 0's cost has been reached, so the bar
                // grows upward slot by slot. Their count is the difference between the two costs,
                // and each threshold adds slot 0's cost to the segment index. With costs 3 and 5,
                // the two segments light at 4 and 5 kills without Hardline, and at 3 and 4 with
                // it.
                if (NumberOfKills >= KillsPerKillstreak[(int)KillStreaksChosen[0]] - negativeHardline)
                {
                    // Draw kill streak bar (kill vs needed killed)
                    for (int x = 0; (x < KillsPerKillstreak[(int)KillStreaksChosen[1]] - KillsPerKillstreak[(int)KillStreaksChosen[0]]); x++)
                    {
                        int negHardline = _game.LocalPlayer.Perk == Perks.Hardline ? 0 : 1;
                        if (NumberOfKills >= (x + negHardline) + KillsPerKillstreak[(int)KillStreaksChosen[0]])
                        {
                            spriteBatch.Draw(_game.DummyTexture, barLoc, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(_game.DummyTexture, barLoc, ALW2Colors.KillstreakBarDarkGray);
                        }
                        barLoc.Y -= 8;
                    }

                    // The arrow sits beside slot 1 while the count lies between the two costs,
                    // both less one with Hardline.
                    if (NumberOfKills < KillsPerKillstreak[(int)KillStreaksChosen[1]] - negativeHardline)
                    {
                        DrawingTools.DrawOutlinedText(
                            spriteBatch, 
                            _game._smallFont, 
                            ">", 
                            new Vector2(location.X + 27, location.Y + 3), 
                            Color.White, 
                            Color.Black, 
                            1);
                    }
                }
            }

            // Get new box location
            location.Y -= 30;

            // Only the first three chosen rewards are ever drawn; any later entries are still
            // counted and can still be used.
            if (KillStreaksChosen.Count > 2)
            {
                // Draw kill streak box
                if (ActiveKillStreak == 2 && NumberOfKillStreaksEarned[2] > 0)
                {
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(location.X - 2, location.Y - 2, 29, 29), ALW2Colors.MenuBurntOrange);
                }
                spriteBatch.Draw(Sprites[(int)(KillStreaksChosen[2])], location, Color.White);
                if (NumberOfKillStreaksEarned[2] == 0)
                {
                    spriteBatch.Draw(_game.DummyTexture, location, new Color(0.0f, 0.0f, 0.0f, 0.5f));
                }

                int negativeHardline = _game.LocalPlayer.Perk == Perks.Hardline ? 1 : 0;
                // Slot 2 follows the same pattern, offset by slot 1's cost. Its arrow has no upper
                // check: with exactly three rewards chosen, AddKill zeroes NumberOfKills on
                // reaching the third cost, which sends the bar and arrow back to slot 0.
                if (NumberOfKills >= KillsPerKillstreak[(int)KillStreaksChosen[1]] - negativeHardline)
                {
                    // Draw kill streak bar (kill vs needed killed)
                    for (int x = 0; (x < KillsPerKillstreak[(int)KillStreaksChosen[2]] - KillsPerKillstreak[(int)KillStreaksChosen[1]]); x++)
                    {
                        int negHardline = _game.LocalPlayer.Perk == Perks.Hardline ? 0 : 1;
                        if (NumberOfKills >= (x + negHardline) + KillsPerKillstreak[(int)KillStreaksChosen[1]])
                        {
                            spriteBatch.Draw(_game.DummyTexture, barLoc, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(_game.DummyTexture, barLoc, ALW2Colors.KillstreakBarDarkGray);
                        }
                        barLoc.Y -= 8;
                    }

                    DrawingTools.DrawOutlinedText(
                        spriteBatch,
                        _game._smallFont,
                        ">",
                        new Vector2(location.X + 27, location.Y + 3),
                        Color.White,
                        Color.Black,
                        1);
                }
            }
        }

        #region Static Messages

        /// <summary>
        /// Get the kill streak string based on a kill streak type
        /// </summary>
        /// <param name="killstreak"></param>
        /// <returns></returns>
        static public string KillstreakString(KillStreaks killstreak)
        {
            // Short display names; UAV is shown as radar detection and CounterUAV as a jammer. Any
            // value without a case, such as Count, yields an empty string.
            switch (killstreak)
            {
                case KillStreaks.Ammo:
                    return "Ammo";

                case KillStreaks.OpticCamo:
                    return "Optic Camo";

                case KillStreaks.UAV:
                    return "Radar Detection";

                case KillStreaks.Teleport:
                    return "Teleport";

                case KillStreaks.Armor:
                    return "Armor";

                case KillStreaks.RunFaster:
                    return "Run Faster";

                case KillStreaks.CounterUAV:
                    return "Jammer";

                case KillStreaks.Shield:
                    return "Shield";

                case KillStreaks.ReflectShots:
                    return "Reflect";

                case KillStreaks.AdvancedUAV:
                    return "Advanced UAV";

                case KillStreaks.MicroGrav:
                    return "Micro Gravity";

                case KillStreaks.TeamAmmo:
                    return "Team Ammo";

                case KillStreaks.TeamArmor:
                    return "Team Armor";
            }

            return "";
        }

        /// <summary>
        /// Get the kill streak defination string based on a kill streak type
        /// </summary>
        /// <param name="killstreak"></param>
        /// <returns></returns>
        static public string KillstreakDefinitionString(KillStreaks killstreak)
        {
            // Descriptions split into lines by \n, each with either a blank line or a wrapped
            // second line before the cost. The Tags Needed figure is typed into each string and is
            // not read from KillsPerKillstreak.
            switch (killstreak)
            {
                case KillStreaks.Ammo:
                    return "Refill Ammo\n \nTags Needed: 3";

                case KillStreaks.UAV:
                    return "Deploy Radar Detection\n \nTags Needed: 3";

                case KillStreaks.RunFaster:
                    return "Run Twice As Long\n \nTags Needed: 3";

                case KillStreaks.Teleport:
                    return "Teleport Away From \nEnemies \nTags Needed: 4";

                case KillStreaks.Armor:
                    return "Decrease Damage By Half \n \nTags Needed: 4";

                case KillStreaks.OpticCamo:
                    return "Camouflage Your Avatar\n \nTags Needed: 4";

                case KillStreaks.TeamAmmo:
                    return "Refill Ammo For Your \nWhole Team \nTags Needed: 4";

                case KillStreaks.CounterUAV:
                    return "Jam Radar Detection\n \nTags Needed: 5";

                case KillStreaks.Shield:
                    return "No Damage\n \nTags Needed: 5";

                case KillStreaks.ReflectShots:
                    return "Bullets Bounce Off Walls\n \nTags Needed: 5";

                case KillStreaks.TeamArmor:
                    return "Decrease Damage For \nWhole Team By Half \nTags Needed: 5";

                case KillStreaks.AdvancedUAV:
                    return "Deploy Advanced Radar \nDetection \nTags Needed: 6";

                case KillStreaks.MicroGrav:
                    return "Activate Micro Gravity \n \nTags Needed: 7";
            }

            return "";
        }

        /// <summary>
        /// Get the kill streak unlockable string based on a kill streak type
        /// </summary>
        /// <param name="killstreak"></param>
        /// <returns></returns>
        static public string KillstreakUnlockString(KillStreaks killstreak)
        {
            // Produces "Unlock At: ", a newline, the rank's enum value plus one, " - " and the
            // rank's name from RankManager. Concat is not a StringBuilder member, so it resolves
            // to an extension method from one of the imported namespaces.
            StringBuilder sb = new StringBuilder();
            sb.Length = 0;
            sb.Append("Unlock At: \n");
            sb.Concat((int)UnlockRanks[(int)killstreak] + 1);
            sb.Append(" - ");
            sb.Append(RankManager.RankString(UnlockRanks[(int)killstreak]));
            return sb.ToString();
        }

        /// <summary>
        /// Perform the kill streak action
        /// </summary>
        public void UseKillStreak()
        {
            // Guards the indexing below on an empty list.
            if (KillStreaksChosen.Count == 0)
            {
                return;
            }

            // Nothing happens unless the selected reward has something banked, since
            // NextKillStreak can leave the selection on an empty entry.
            if (NumberOfKillStreaksEarned[ActiveKillStreak] > 0)
            {
                // Restarts the five-second notice that Draw shows, using the string set in the
                // case below.
                drawKillStreakUsedTimer.Reset();
                SoundManager.Instance.PlayInstance("KillStreakDeploy");

                // Every case sets the notice text and broadcasts a text line with the gamertag.
                // Rewards that act only on this player restart a local timer or refill ammo
                // directly. Rewards whose effect reaches other machines send a dedicated network
                // message, which receivers handle in ProcessMessage.
                switch (KillStreaksChosen[ActiveKillStreak])
                {
                    case KillStreaks.UAV:
                        killStreakUsedStr = "Radar Detection Deployed";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Has Deployed Radar Detection");
                        DRARAVAN.AvatarLaserWars2.Net.ActivateUAVMessage.Send(_game.MyNetworkGamer);
                        break;

                    case KillStreaks.Ammo:
                        killStreakUsedStr = "Reserve Ammo Filled";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Filled Ammo");
                        _game.GameScreen.HUD.RefillReserveAmmo();
                        break;

                    case KillStreaks.Armor:
                        killStreakUsedStr = "Using Armor";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Is Using Armor");
                        _game.GameScreen.HUD.ArmorTimer.Reset();
                        break;

                    case KillStreaks.CounterUAV:
                        killStreakUsedStr = "Radar Jammer Activated";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Activated Radar Jammer");
                        DRARAVAN.AvatarLaserWars2.Net.ActivateCounterUAVMessage.Send(_game.MyNetworkGamer);
                        break;

                    case KillStreaks.ReflectShots:
                        killStreakUsedStr = "Reflective Shots Activated";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Activated Reflective Shots");
                        _game.GameScreen.HUD.ReflectShotsTimer.Reset();
                        break;

                    case KillStreaks.AdvancedUAV:
                        killStreakUsedStr = "Advanced Radar Detection Deployed";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Has Deployed Advanced Radar Detection");
                        DRARAVAN.AvatarLaserWars2.Net.ActivateAdvRadarMessage.Send(_game.MyNetworkGamer);
                        break;

                    case KillStreaks.RunFaster:
                        killStreakUsedStr = "Faster Run Activated";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Activated Faster Run");
                        _game.LocalPlayer.RunFasterTimer.Reset();
                        break;

                    case KillStreaks.OpticCamo:
                        killStreakUsedStr = "Optic Camo Activated";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Activated Optic Camo");
                        _game.LocalPlayer.OpticCamoTimer.Reset();
                        _game.PlayerStats.OpticCamosUsed++;
                        break;

                    case KillStreaks.Shield:
                        killStreakUsedStr = "Using Shield";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Is Using Shield");
                        // Besides its HUD timer, the shield sets a flag on the player itself and
                        // raises the game's SendStateMessage flag.
                        _game.LocalPlayer.Shielded = true;
                        _game.SendStateMessage = true;
                        _game.GameScreen.HUD.ShieldTimer.Reset();
                        _game.PlayerStats.ShieldsDeployed++;
                        break;

                    case KillStreaks.Teleport:
                        killStreakUsedStr = "Teleported";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Teleported");
                        // The teleport message carries the position before the move and the chosen
                        // spawn point; ProcessMessage uses them to place an effect at each end. It
                        // has to be sent before LocalPosition is overwritten below, or both ends
                        // would be the destination.
                        SpawnPoint teleportLoc = _game.GameScreen.GetRandomSpawnPoint();
                        DRARAVAN.AvatarLaserWars2.Net.PlayerTeleportedMessage.Send(_game.MyNetworkGamer, _game.LocalPlayer.LocalPosition, teleportLoc.Position);
                        SoundManager.Instance.PlayInstance("Teleport");
                        // The player takes both the spawn point's position and its rotation.
                        _game.LocalPlayer.LocalPosition = teleportLoc.Position;
                        _game.LocalPlayer.LocalRotation = teleportLoc.Rotation;
                        break;

                    case KillStreaks.MicroGrav:
                        killStreakUsedStr = "Micro Grav Activated";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Activated Micro Grav");
                        DRARAVAN.AvatarLaserWars2.Net.MicroGravityActivatedMessage.Send(_game.MyNetworkGamer);
                        break;

                    case KillStreaks.TeamAmmo:
                        killStreakUsedStr = "Team's Ammo Refilled";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + " Refilled Team's Ammo");
                        DRARAVAN.AvatarLaserWars2.Net.TeamAmmoMessage.Send(_game.MyNetworkGamer);
                        // Each team reward also adds one to the stats count of team rewards
                        // deployed.
                        _game.PlayerStats.TeamKillstreaksDeployed += 1; 
                        break;

                    case KillStreaks.TeamArmor:
                        killStreakUsedStr = "Team Using Armor";
                        DRARAVAN.AvatarLaserWars2.Net.BroadcastTextMessage.Send(_game.MyNetworkGamer, _game.MyNetworkGamer.Gamertag + "'s Team Using Armor");
                        DRARAVAN.AvatarLaserWars2.Net.TeamArmorMessage.Send(_game.MyNetworkGamer);
                        _game.PlayerStats.TeamKillstreaksDeployed += 1; 
                        break;
                }

                // Spends one. When that empties the entry, the selection moves on one slot, and if
                // that slot is also empty it moves once more. With counts [1, 0, 2] and the
                // selection at 0, using it leaves [0, 0, 2]; the selection goes to 1, finds it
                // empty, and ends on 2.
                NumberOfKillStreaksEarned[ActiveKillStreak]--;

                if (NumberOfKillStreaksEarned[ActiveKillStreak] == 0)
                {
                    ActiveKillStreak = (ActiveKillStreak + 1) % KillStreaksChosen.Count;
                }

                if (NumberOfKillStreaksEarned[ActiveKillStreak] == 0)
                {
                    ActiveKillStreak = (ActiveKillStreak + 1) % KillStreaksChosen.Count;
                }
            }
        }

        /// <summary>
        /// Process a kill streak message
        /// </summary>
        /// <param name="message"></param>
        public void ProcessMessage(DRARAVAN.Net.Message message)
        {
            // Messages are matched by type, and each branch casts Sender.Tag to the Player who
            // sent it. Advanced radar, like plain radar below, only lights up the HUD on machines
            // whose local player is on the sender's team.
            if (message is DRARAVAN.AvatarLaserWars2.Net.ActivateAdvRadarMessage)
            {
                Player player = (Player)message.Sender.Tag;

                if (player.Team == _game.LocalPlayer.Team)
                {
                    _game.GameScreen.HUD.ActivateAdvRadar();
                }
            }
            else if (message is DRARAVAN.AvatarLaserWars2.Net.PlayerTeleportedMessage)
            {
                Player player = (Player)message.Sender.Tag;
                // Adds a teleport effect at both the start and end positions carried in the
                // message.
                DRARAVAN.AvatarLaserWars2.Net.PlayerTeleportedMessage msg = (DRARAVAN.AvatarLaserWars2.Net.PlayerTeleportedMessage)message;
                // Add effects to the scene
                _game.GameScreen.mainScene.Children.Add(new TeleportEffect(msg.StartLocation));
                _game.GameScreen.mainScene.Children.Add(new TeleportEffect(msg.EndLocation));
            }
            else if (message is DRARAVAN.AvatarLaserWars2.Net.ActivateCounterUAVMessage)
            {
                Player player = (Player)message.Sender.Tag;
                // In team deathmatch, a jammer from the other team restarts the jammer timer on
                // every tagged player in the sender's team, the sender included; a jammer from the
                // local player's own team does nothing here. In other modes, only the sender's own
                // timer restarts.
                if (_game.GameMode == GameMode.TeamDeathmatch)
                {
                    if (player.Team != _game.LocalPlayer.Team)
                    {
                        for (int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; ++i)
                        {
                            NetworkGamer gamer = _game.CurrentNetworkSession.AllGamers[i];
                            if (gamer.Tag != null)
                            {
                                Player p = (Player)gamer.Tag;
                                if (p.Team == player.Team)
                                {
                                    p.UAVJammerTimer.Reset();
                                }
                            }
                        }
                    }
                }
                else
                {
                    player.UAVJammerTimer.Reset();
                }
            }
            else if (message is DRARAVAN.AvatarLaserWars2.Net.ActivateUAVMessage)
            {
                Player player = (Player)message.Sender.Tag;
                if (player.Team == _game.LocalPlayer.Team)
                {
                    _game.GameScreen.HUD.ActivateUAV();
                }
            }
            else if (message is DRARAVAN.AvatarLaserWars2.Net.MicroGravityActivatedMessage)
            {
                // Micro gravity affects everyone: it restarts the screen's timer, plays a sound
                // and sets every tagged player's gravity to -5 on the Y axis, whatever their team.
                _game.GameScreen.MicroGravTimer.Reset();
                SoundManager.Instance.PlayInstance("PowerDown");
                for (int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; ++i)
                {
                    NetworkGamer gamer = _game.CurrentNetworkSession.AllGamers[i];
                    if(gamer.Tag != null)
                    {
                        Player player = (Player)gamer.Tag;
                        player.Gravity = new Vector3(0.0f, -5.0f, 0.0f);
                    }
                }
            }
            else if (message is DRARAVAN.AvatarLaserWars2.Net.TeamAmmoMessage)
            {
                // Team ammo, like team armor below, skips senders with no Player in Tag. Otherwise
                // it acts only for the sender's teammates, refilling reserve ammo here or
                // restarting the HUD armor timer for team armor.
                if (message.Sender.Tag != null)
                {
                    Player player = (Player)message.Sender.Tag;
                    if (player.Team == _game.LocalPlayer.Team)
                    {
                        _game.GameScreen.HUD.RefillReserveAmmo();
                    }
                }
            }
            else if (message is DRARAVAN.AvatarLaserWars2.Net.TeamArmorMessage)
            {
                if (message.Sender.Tag != null)
                {
                    Player player = (Player)message.Sender.Tag;
                    if (player.Team == _game.LocalPlayer.Team)
                    {
                        _game.GameScreen.HUD.ArmorTimer.Reset();
                    }
                }
            }
        }

        #endregion
    }
}
