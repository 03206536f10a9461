/*
 * Passes a limit of 100 entries and ALW2PlayerStats.CompareByScore to the generic high-score
 * manager for ALW2PlayerStats.
 */
namespace DRARAVAN.AvatarLaserWars2
{
    /// <summary>Manager for highscores in ALW2</summary>
    public class ALW2HighScoresManager : HighScoreManager<ALW2PlayerStats>
    {
        const int MaxHighScores = 100;

        public ALW2HighScoresManager()
            : base(MaxHighScores, ALW2PlayerStats.CompareByScore)
        {
        }
    }
}
