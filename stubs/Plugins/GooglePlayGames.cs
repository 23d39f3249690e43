// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform), a sign-in service: it signs in the device's
// player and keeps the achievements and scores reported to it; nothing leaves this machine.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string id { get { return authenticated ? "g" + SystemInfo.deviceUniqueIdentifier : string.Empty; } }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        // Activated, it signs in the device's player.
        public static void Activate() { Social.Active = Instance; Instance.localUser.Authenticate(ok => { }); }

        public ILocalUser localUser { get; private set; } = new PlayGamesLocalUser();
        /// <summary>Achievements reported complete, in order; scores reported per board.</summary>
        public readonly List<string> achievements = new List<string>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100) achievements.Add(achievementID);
            callback(true);
        }
        public void ReportScore(long score, string board, Action<bool> callback) { scores[board] = score; callback(true); }
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { callback(true); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI(string leaderboardId) { }
        public void SignOut() { localUser = new PlayGamesLocalUser(); }
    }
}
