// Stand-in for the Unity 4 engine: Social and the engine's local platform. The local user
// authenticates at once; reported progress and loaded achievements are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
    }

    /// <summary>
    /// Unity's ILocalUser also carries the user's profile, friends and underage flag, while this
    /// stub keeps only Authenticate and authenticated.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public class Local : ISocialPlatform, ILocalUser
    {
        readonly Dictionary<string, Achievement> _achievements = new Dictionary<string, Achievement>();

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
                callback(true);
        }

        /// <summary>
        /// Refused until the user has authenticated.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
                _achievements[achievementID] = new Achievement { id = achievementID, percentCompleted = progress, completed = progress >= 100.0 };
            if (callback != null)
                callback(authenticated);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new List<Achievement>(_achievements.Values).ToArray());
        }

        sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get; set; }
        }
    }
}
