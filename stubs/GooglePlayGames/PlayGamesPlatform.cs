// Stand-in for GooglePlayGames.PlayGamesPlatform: a plain stand-in for a sign-in and leaderboard
// service, not rebuilt. Sign-in succeeds, ReportScore keeps the best score per board, and
// ShowLeaderboardUI shows that board to the host.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }

        /// <summary>The platform made by InitializeInstance, or a default one made on first use.</summary>
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        private PlayGamesPlatform()
        {
        }

        /// <summary>Starts a new session (signed out, no scores).</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        /// <summary>Makes Instance the platform that Social uses.</summary>
        public static void Activate()
        {
            Social.Active = Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!bestScores.TryGetValue(board, out best) || score > best)
            {
                bestScores[board] = score;
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>The best score reported to that board, 0 when none was.</summary>
        public long BestScore(string board)
        {
            long best;
            return bestScores.TryGetValue(board, out best) ? best : 0;
        }

        public void ShowLeaderboardUI(string boardId)
        {
            HostLog.Add("leaderboard " + boardId + ": best " + BestScore(boardId));
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
