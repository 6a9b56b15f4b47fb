// Stand-in for UnityEngine.SocialPlatforms: the interfaces the game uses and a local platform that keeps a signed-in player and scores in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's IUserProfile also has isFriend and state; only these three members are here.
    /// </summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also has friends, underage and LoadFriends.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// Unity's IScore also has leaderboardID, date, formattedValue and ReportScore.
    /// </summary>
    public interface IScore
    {
        long value { get; }
        string userID { get; }
        int rank { get; }
    }

    /// <summary>
    /// This is only part of Unity's ISocialPlatform, which also loads scores and achievements,
    /// creates leaderboards and shows the leaderboard UI.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ShowAchievementsUI();
    }

    // The platform Social uses; sign-in always succeeds (on a later frame) as the player "local_player_1".
    public class Local : ISocialPlatform
    {
        internal static Impl.LocalUser user = new Impl.LocalUser();
        internal static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        internal static void ResetAll()
        {
            user = new Impl.LocalUser();
            bestScores.Clear();
            Social.ResetAll();
        }

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok && (!bestScores.TryGetValue(board, out long best) || score > best)) bestScores[board] = score;
            Debug.Log("Social: ReportScore(" + score + ", " + board + ") -> " + (ok ? "ok" : "failed, not signed in"));
            SdkState.Later(() => callback?.Invoke(ok));
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            Debug.Log("Social: ReportProgress(" + achievementID + ", " + progress + ") -> " + (ok ? "ok" : "failed, not signed in"));
            SdkState.Later(() => callback?.Invoke(ok));
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            Debug.Log("Social: LoadUsers(" + string.Join(", ", userIDs) + ")");
            IUserProfile[] profiles = userIDs.Select(id => (IUserProfile)(id == user.id ? user : new Impl.UserProfile(id, id))).ToArray();
            SdkState.Later(() => callback?.Invoke(profiles));
        }

        public void ShowAchievementsUI() => Debug.Log("Social: ShowAchievementsUI");

        // The board holds what was reported here: the local player's best score.
        internal static Impl.Score[] Board(string board) =>
            bestScores.TryGetValue(board, out long mine) ? new[] { new Impl.Score(board, user.id, mine, 1) } : new Impl.Score[0];
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        public string userName { get; }
        public string id { get; }
        public Texture2D image { get; } = new Texture2D(1, 1);

        public UserProfile(string id, string userName)
        {
            this.id = id;
            this.userName = userName;
        }
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        public bool authenticated { get; private set; }

        public LocalUser() : base("local_player_1", "Player") { }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: Authenticate");
            SdkState.Later(() =>
            {
                authenticated = true;
                Debug.Log("Social: signed in as " + userName + " (" + id + ")");
                callback?.Invoke(true);
            });
        }
    }

    public class Score : IScore
    {
        public string leaderboardID { get; }
        public long value { get; }
        public string userID { get; }
        public int rank { get; }

        public Score(string leaderboardID, string userID, long value, int rank)
        {
            this.leaderboardID = leaderboardID;
            this.userID = userID;
            this.value = value;
            this.rank = rank;
        }
    }
}
