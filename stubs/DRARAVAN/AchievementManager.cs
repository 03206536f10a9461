// Replacement for the DRARAVAN engine's DRARAVAN.AchievementManager<T>: only what the game calls.
using System.Collections.Generic;

namespace DRARAVAN
{
    public abstract class AchievementManager<T> where T : PlayerStats
    {
        private List<Achievement> _achievements = new List<Achievement>();

        public AchievementManager(T stats)
        {
            PlayerStats = stats;
            CreateAcheivements();
            foreach (Achievement achievement in _achievements)
                achievement.CheckAchieved();
        }

        public T PlayerStats { get; private set; }
        public IList<Achievement> AchievementList { get { return _achievements; } }

        public abstract void CreateAcheivements();

        public void AddAcheivement(Achievement achievement)
        {
            _achievements.Add(achievement);
        }

        public virtual void OnAchieved(Achievement achievement)
        {
        }

        public void Update()
        {
            foreach (Achievement achievement in _achievements)
                if (!achievement.Achieved && achievement.CheckAchieved())
                    OnAchieved(achievement);
        }

        public abstract class Achievement
        {
            private AchievementManager<T> _manager;

            public Achievement(AchievementManager<T> manager, string name, string howToUnlock, string reward)
            {
                _manager = manager;
                Name = name;
                HowToUnlock = howToUnlock;
                Reward = reward;
            }

            public string Name { get; private set; }
            public string HowToUnlock { get; private set; }
            public string Reward { get; private set; }
            public bool Achieved { get; private set; }
            public T PlayerStats { get { return _manager.PlayerStats; } }
            protected abstract bool IsSastified { get; }
            public abstract float ProgressTowardsUnlock { get; }
            public abstract string ProgressTowardsUnlockMessage { get; }

            internal bool CheckAchieved()
            {
                return Achieved = IsSastified;
            }
        }
    }
}
