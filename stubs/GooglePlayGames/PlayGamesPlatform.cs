// Stand-in for the Play Games plug-in's social platform: sign-in succeeds with a local player; achievements and scores are kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>
        /// Sign-in always succeeds and calls back at once here; the plug-in signs in with a Google
        /// account and can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private static ISocialPlatform previous;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }

        static PlayGamesPlatform()
        {
            Engine.OnReset += () =>
            {
                if (instance != null && Social.Active == instance)
                {
                    Social.Active = previous;
                }
                instance = null;
                previous = null;
            };
        }

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform(configuration);
            }
        }

        public static PlayGamesPlatform Activate()
        {
            if (Social.Active != Instance)
            {
                previous = Social.Active;
                Social.Active = Instance;
            }
            return Instance;
        }

        // Stand-in only, for tests: what was reported.
        public IReadOnlyDictionary<string, double> AchievementProgress { get { return progress; } }
        public IReadOnlyDictionary<string, long> Scores { get { return scores; } }

        public ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>
        /// Progress is kept only in memory, as the higher of the stored and the new value; the
        /// plug-in sends it to the Play Games service.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double before;
                this.progress.TryGetValue(achievementID, out before);
                this.progress[achievementID] = Math.Max(before, progress);
            }
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                long best;
                if (!scores.TryGetValue(board, out best) || score > best)
                {
                    scores[board] = score;
                }
            }
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        /// <summary>
        /// Prints a line instead of opening the plug-in's achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            int unlocked = 0;
            foreach (double p in progress.Values)
            {
                if (p >= 100.0)
                {
                    unlocked++;
                }
            }
            Console.WriteLine("Play Games: achievements screen (" + unlocked + " unlocked)");
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Play Games: leaderboards screen (" + scores.Count + " boards with a score)");
        }
    }
}
