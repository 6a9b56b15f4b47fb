// Stand-in for UnityEngine.Social: forwards to the active social platform (the local one until PlayGamesPlatform.Activate).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Social also has LoadScores, LoadAchievements, CreateLeaderboard and
    /// ShowLeaderboardUI, which this stub leaves out.
    /// </summary>
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ?? (active = new Local());
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        internal static void ResetAll() => active = null;
    }
}
