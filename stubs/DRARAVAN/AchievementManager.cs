// Replacement for the DRARAVAN engine's DRARAVAN.AchievementManager<T>: only what the game calls.
using System;
using System.Collections.Generic;

namespace DRARAVAN
{
    public abstract class AchievementManager<T> where T : PlayerStats
    {
        public AchievementManager(T stats) { throw new NotImplementedException(); }
        public abstract void CreateAcheivements();
        public void AddAcheivement(AchievementManager<T>.Achievement achievement) { throw new NotImplementedException(); }
        public virtual void OnAchieved(AchievementManager<T>.Achievement achievement) { throw new NotImplementedException(); }
        public void Update() { throw new NotImplementedException(); }
        internal List<Achievement> Achievements { get { throw new NotImplementedException(); } }

        public abstract class Achievement
        {
            public Achievement(AchievementManager<T> manager, string name, string howToUnlock, string reward) { throw new NotImplementedException(); }
            public string Name { get; }
            public string HowToUnlock { get; }
            public T PlayerStats { get; }
            protected abstract bool IsSastified { get; }
            public abstract float ProgressTowardsUnlock { get; }
            public abstract string ProgressTowardsUnlockMessage { get; }
        }
    }
}
