// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): the local social platform plus GPGS leaderboards, kept in memory.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { PlayerCentered = 2 }

    public enum LeaderboardCollection { Public = 1 }

    public enum LeaderboardTimeSpan { AllTime = 3 }

    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; internal set; }
        public IScore[] Scores { get; internal set; }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        internal static void ResetPlatform() => instance = null;

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("PlayGamesPlatform: Activate");
            Social.Active = Instance;
            return Instance;
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            Debug.Log("PlayGamesPlatform: LoadScores(" + leaderboardId + ", " + start + ", " + rowCount + ")");
            IScore[] board = user.authenticated ? Board(leaderboardId) : new IScore[0];
            IScore[] rows;
            int mine = Array.FindIndex(board, s => s.userID == user.id);
            if (start == LeaderboardStart.PlayerCentered && mine >= 0)
                rows = board.Skip(Math.Max(0, mine - rowCount / 2)).Take(rowCount).ToArray();
            else
                rows = board.Take(rowCount).ToArray();
            var data = new LeaderboardScoreData
            {
                PlayerScore = mine >= 0 ? board[mine] : null,
                Scores = rows
            };
            SdkState.Later(() => callback?.Invoke(data));
        }

        /// <summary>
        /// Only logs here; the real platform opens the Play Games leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId) => Debug.Log("PlayGamesPlatform: ShowLeaderboardUI(" + leaderboardId + ")");
    }
}
