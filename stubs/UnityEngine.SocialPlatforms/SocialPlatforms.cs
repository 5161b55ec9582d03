// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces and its local (on-device) platform.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }

    /// <summary>
    /// Has only these two members; Unity's ILocalUser also has friends, underage, LoadFriends and
    /// an Authenticate that passes an error string.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // The default platform: a local player that signs in at once; progress and scores kept in memory.
    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        readonly User user = new User();
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public ILocalUser localUser { get { return user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated) this.progress[achievementID] = progress;
            callback?.Invoke(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!scores.TryGetValue(board, out long best) || score > best)) scores[board] = score;
            callback?.Invoke(user.authenticated);
        }

        public void ShowAchievementsUI() { Console.WriteLine("Social: achievements screen"); }
        public void ShowLeaderboardUI() { Console.WriteLine("Social: leaderboards screen"); }
    }
}
