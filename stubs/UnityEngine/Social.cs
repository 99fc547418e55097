// Stand-in for Unity's Social API over a sign-in and leaderboard service (not rebuilt): a local
// player signs in at once, and reported values are kept and printed by ShowLeaderboardUI.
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
        static readonly Dictionary<string, double> reported = new Dictionary<string, double>();
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            reported[id] = progress;
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[leaderboard]");
            foreach (var entry in reported) Debug.Log("  " + entry.Key + " " + entry.Value);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}
