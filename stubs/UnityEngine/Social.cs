// Stand-in for Unity's Social API over a sign-in and leaderboard service (not rebuilt): a local
// player signs in at once; reported scores and achievement progress are kept and printed by
// ShowLeaderboardUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    public static class Social
    {
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            callback?.Invoke(true);
        }

        public static void ReportProgress(string id, double value, Action<bool> callback)
        {
            progress[id] = value;
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[leaderboard]");
            foreach (var entry in scores) Debug.Log("  score " + entry.Key + " " + entry.Value);
            foreach (var entry in progress) Debug.Log("  achievement " + entry.Key + " " + entry.Value);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}
