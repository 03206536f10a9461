/*
 * Defines the game's achievement set and two of its achievement types, and reacts when any
 * achievement is earned. CreateAcheivements builds each achievement with a threshold, name and
 * point value, stores it at a fixed slot of the public Achievements array and registers it with
 * the base manager through AddAcheivement. When the base manager reports an unlock through
 * OnAchieved, the achievement's points are added to the player's total, the HUD is told, and a
 * rank change is detected by reading the local rank before and after. The two achievement classes
 * compare a counter in the shared player stats against their threshold and format a cached
 * progress string.
 */
using Microsoft.Xna.Framework;
using DRARAVAN.AvatarLaserWars2.Weapons;

namespace DRARAVAN.AvatarLaserWars2.Achievements
{
    public class ALW2AchievementManager : AchievementManager<ALW2PlayerStats>
    {
        /// <summary>
        /// The base manager is given the game's PlayerStats object, which is the same object
        /// OnAchieved later adds points to.
        /// </summary>
        public ALW2AchievementManager(AvatarLaserWars2Game game) : base(game.PlayerStats)
        {
            _game = game;
        }

        private AvatarLaserWars2Game _game;

        /// <summary>
        /// Slots are addressed by fixed index, independent of the order in which CreateAcheivements
        /// registers them. Between them, the calls below fill each of the 36 slots from 0 to 35
        /// once.
        /// </summary>
        public AchievementManager<ALW2PlayerStats>.Achievement[] Achievements = new AchievementManager<ALW2PlayerStats>.Achievement[36];

        /// <summary>
        /// Each entry follows the same two steps: build the achievement, store it at its slot, then
        /// register that same instance so the base manager tracks it. The numeric argument before
        /// the name is the threshold the stat must reach, and the last argument is the points
        /// awarded.
        /// </summary>
        public override void CreateAcheivements()
        {
            // Tiers of one type share a class and differ only in threshold and reward. Here hours
            // played of 1, 10 and 100 earn 100, 1000 and 5000 points.
            this.Achievements[0] = new HoursPlayedAchievement(this, 1, "The Noob", 100);
            AddAcheivement(this.Achievements[0]);
            this.Achievements[1] = new HoursPlayedAchievement(this, 10, "The Vet", 1000);
            AddAcheivement(this.Achievements[1]);
            this.Achievements[2] = new HoursPlayedAchievement(this, 100, "The Master", 5000);
            AddAcheivement(this.Achievements[2]);
            this.Achievements[3] = new TotalKillsAchievement(this, 1, "First Blood", 50);
            AddAcheivement(this.Achievements[3]);
            this.Achievements[4] = new TotalKillsAchievement(this, 10, "Hired Gun", 250);
            AddAcheivement(this.Achievements[4]);
            this.Achievements[5] = new TotalKillsAchievement(this, 100, "Battle Scarred", 1000);
            AddAcheivement(this.Achievements[5]);
            this.Achievements[6] = new TotalKillsAchievement(this, 1000, "The Terminator", 3000);
            AddAcheivement(this.Achievements[6]);

            this.Achievements[28] = new TagInMicroGravAchievement(this, 1, "Moon Walker", 500);
            AddAcheivement(this.Achievements[28]);

            this.Achievements[29] = new TagStunnedOpponentAchievement(this, 1, "Flag Bang", 100);
            AddAcheivement(this.Achievements[29]);

            this.Achievements[30] = new TagWhileUsingOpticCamoAchievement(this, 1, "Out Of Nowhere", 500);
            AddAcheivement(this.Achievements[30]);

            this.Achievements[31] = new TagWhileUsingShieldAchievement(this, 1, "Bubble Boy", 500);
            AddAcheivement(this.Achievements[31]);

            this.Achievements[32] = new TagWithReflectedShotAchievement(this, 1, "Side Pocket", 2000);
            AddAcheivement(this.Achievements[32]);

            this.Achievements[16] = new HeadshotsAchievement(this, 10, "Top Shot", 500);
            AddAcheivement(this.Achievements[16]);
            this.Achievements[17] = new HeadshotsAchievement(this, 100, "Sniper Elite", 2000);
            AddAcheivement(this.Achievements[17]);

            this.Achievements[7] = new GrenadeKillsAchievement(this, 1, "Bang", 100);
            AddAcheivement(this.Achievements[7]);
            // Unlike GrenadeKillsAchievement above, this type takes 3 as its threshold, so one
            // tier covers the case of three.
            this.Achievements[8] = new SingleGrenadeKillsAchievement(this, 3, "Clean Sweep", 1000);
            AddAcheivement(this.Achievements[8]);

            this.Achievements[24] = new ECMTakeDownShieldAchievement(this, 1, "Unpluggeed", 1500);
            AddAcheivement(this.Achievements[24]);
            this.Achievements[25] = new FlashGrenadeAchievement(this, 1, "Say Cheese", 50);
            AddAcheivement(this.Achievements[25]);
            this.Achievements[26] = new FlashGrenadeAchievement(this, 5, "Group Shot", 5000);
            AddAcheivement(this.Achievements[26]);
            this.Achievements[27] = new UseMobileSpawnPointAchievement(this, 1, "Back In There", 500);
            AddAcheivement(this.Achievements[27]);

            this.Achievements[9] = new MeleeInARowAchievement(this, 5, "Ninja", 5000);
            AddAcheivement(this.Achievements[9]);
            this.Achievements[10] = new MeleeKillsAchievement(this, 1, "Hand To Hand", 50);
            AddAcheivement(this.Achievements[10]);
            this.Achievements[11] = new MeleeKillsAchievement(this, 10, "Brawler", 250);
            AddAcheivement(this.Achievements[11]);
            this.Achievements[12] = new MeleeKillsAchievement(this, 100, "Deadly Hands", 750);
            AddAcheivement(this.Achievements[12]);

            this.Achievements[13] = new KillStreakAchievement(this, 3, "Untouchable", 500);
            AddAcheivement(this.Achievements[13]);
            this.Achievements[14] = new KillStreakAchievement(this, 5, "Unstoppable", 1000);
            AddAcheivement(this.Achievements[14]);
            this.Achievements[15] = new KillStreakAchievement(this, 10, "Unkillable", 10000);
            AddAcheivement(this.Achievements[15]);

            this.Achievements[33] = new DeployShieldAchievement(this, 1, "Protected", 250);
            AddAcheivement(this.Achievements[33]);
            this.Achievements[34] = new UseOpticCamoAchievement(this, 1, "Out Of Sight", 750);
            AddAcheivement(this.Achievements[34]);
            this.Achievements[35] = new UseTeamKillstreakAchievement(this, 1, "Team Player", 1000);
            AddAcheivement(this.Achievements[35]);

            this.Achievements[18] = new GamesWonAchievement(this, 10, "Team Player", 500);
            AddAcheivement(this.Achievements[18]);
            this.Achievements[19] = new GamesWonAchievement(this, 100, "Champion", 10000);
            AddAcheivement(this.Achievements[19]);

            // PlaceTop3Achievement is the only constructor here called without a threshold
            // argument.
            this.Achievements[20] = new PlaceTop3Achievement(this, "Bronze", 250);
            AddAcheivement(this.Achievements[20]);
            this.Achievements[21] = new PlaceFirstAcheivement(this, 1, "Gold", 1000);
            AddAcheivement(this.Achievements[21]);
            this.Achievements[22] = new PlaceFirstAcheivement(this, 10, "MVP", 5000);
            AddAcheivement(this.Achievements[22]);
            this.Achievements[23] = new PlaceFirstAcheivement(this, 100, "Legendary", 10000);
            AddAcheivement(this.Achievements[23]);
        }

        /// <summary>
        /// Shows the unlock on the HUD when a game screen exists, then awards the points and checks
        /// for a rank-up. The base implementation runs last, after the point total has already
        /// changed.
        /// </summary>
        public override void OnAchieved(AchievementManager<ALW2PlayerStats>.Achievement achievement)
        {
            if (_game.GameScreen != null)
                _game.GameScreen.HUD.DisplayAcheivement(achievement);

            // The cast assumes every achievement reported here derives from ALW2Achievement, which
            // holds for each one that CreateAcheivements registers.
            ALW2Achievement a = (ALW2Achievement)achievement;

            // The rank is read before the points are added so that it can be compared with the
            // rank read afterwards.
            RankLevels Rank = RankManager.LocalPlayerRank;
            _game.PlayerStats.TotalGamePoints += a.Points;
          

            // A different rank after adding a.Points means this unlock moved the player to another
            // rank. The HUD is only told when a game screen exists to show it.
            if (Rank != RankManager.LocalPlayerRank && _game.GameScreen != null)
            {
                _game.GameScreen.HUD.UnlockedNextRank();
            }

            base.OnAchieved(achievement);
        }

    }

    /// <summary>
    /// Unlocks once the player's TagsInMicroGrav stat reaches the threshold given at construction.
    /// </summary>
    public class TagInMicroGravAchievement : ALW2Achievement
    {
        public TagInMicroGravAchievement(ALW2AchievementManager manager, int tags, string name, int points)
            : base(manager, name, "Tag Opponent While In Micro Grav", points)
        {
            _tags = tags;
        }

        private int _tags;

        protected override bool IsSastified
        {
            // Uses >= rather than ==, so a count that passes the threshold between checks still
            // satisfies it. For example, with a threshold of 1, a count of 2 is satisfied.
            get { return PlayerStats.TagsInMicroGrav >= _tags; }
        }

        public override float ProgressTowardsUnlock
        {
            // The division is done in double so it is not truncated. For example, 1 of 5 tags
            // gives 0.2, and 7 of 5 gives 1.4, which the clamp limits to 1.
            get
            {
                double i = PlayerStats.TagsInMicroGrav;
                double a = _tags;
                double percent = i / a;
                return MathHelper.Clamp((float)percent, 0, 1);
            }
        }

        /// <summary>
        /// Caches the progress text so a new string is built only when the count changes. Because
        /// the cache starts at -1 and the count starts at zero or more, the first read always
        /// builds the string.
        /// </summary>
        private int _lastAmount = -1;
        private string lastString;
        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int i = PlayerStats.TagsInMicroGrav;
                if (_lastAmount != i)
                {
                    _lastAmount = i;
                    // For example, 2 tags with a threshold of 5 produce "(2/5) Tags".
                    lastString = "(" + i.ToString() + "/" + _tags.ToString() + ") Tags";
                }
                return lastString;
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as TagInMicroGravAchievement, but tracks the ShieldsDeployed stat.
    /// Its threshold is the number of shields deployed.
    /// </summary>
    public class DeployShieldAchievement : ALW2Achievement
    {
        public DeployShieldAchievement(ALW2AchievementManager manager, int shieldsDeployed, string name, int points) : base(manager, name, "Deploy A Shield", points)
        {
            _shieldsDeployed = shieldsDeployed;
        }

        private int _shieldsDeployed;

        protected override bool IsSastified
        {
            get { return PlayerStats.ShieldsDeployed >= _shieldsDeployed; }
        }

        public override float ProgressTowardsUnlock
        {
            get
            {
                // For example, 3 shields deployed against a threshold of 1 gives 3.0, which is
                // clamped to 1.
                double i = PlayerStats.ShieldsDeployed;
                double a = _shieldsDeployed;
                double percent = i / a;
                return MathHelper.Clamp((float)percent, 0, 1);
            }
        }
        /// <summary>
        /// Same cache as in TagInMicroGravAchievement: the string is rebuilt only when
        /// ShieldsDeployed differs from the last value seen.
        /// </summary>
        private int _lastAmount = -1;
        private string lastString;

        public override string ProgressTowardsUnlockMessage
        {
            get
            {
                int i = PlayerStats.ShieldsDeployed;
                if (_lastAmount != i)
                {
                    _lastAmount = i;
                    lastString = "(" + i.ToString() + "/" + _shieldsDeployed.ToString() + ") Shields";
                }
                return lastString;

            }
        }
    }
}
