// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms (the default platform is local: its user signs in, reports succeed, scores are kept in memory).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_active;
		public static ISocialPlatform Active { get { return s_active ?? (s_active = new Local()); } set { s_active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
	public enum UserScope { Global, FriendsOnly }
	public enum TimeScope { Today, Week, AllTime }

	public struct Range
	{
		public int from, count;
		public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface IScore
	{
		void ReportScore(Action<bool> callback);
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
	}

	public interface IAchievement
	{
		void ReportProgress(Action<bool> callback);
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		Texture2D image { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public interface ILeaderboard
	{
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
		bool loading { get; }
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		IAchievement CreateAchievement();
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		ILeaderboard CreateLeaderboard();
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		void Authenticate(ILocalUser user, Action<bool> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		bool GetLoading(ILeaderboard board);
	}

	// The default platform: a signed-in local user; reports succeed and are kept in memory.
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public Local m_Platform;
			public string userName { get { return "Local User"; } }
			public string id { get { return "0"; } }
			public bool isFriend { get { return false; } }
			public UserState state { get { return UserState.Online; } }
			public Texture2D image { get { return null; } }
			public IUserProfile[] friends { get { return new IUserProfile[0]; } }
			public bool authenticated { get; set; }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { m_Platform.Authenticate(this, callback); }
			public void LoadFriends(Action<bool> callback) { m_Platform.LoadFriends(this, callback); }
		}

		class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public DateTime date { get; set; }
			public string formattedValue { get { return value.ToString(); } }
			public string userID { get; set; }
			public int rank { get; set; }
			public void ReportScore(Action<bool> callback) { Social.ReportScore(value, leaderboardID, callback); }
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
			public bool hidden { get { return false; } }
			public DateTime lastReportedDate { get; set; }
			public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
		}

		class Board : ILeaderboard
		{
			public Local m_Platform;
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public Range range { get; set; } = new Range(1, 10);
			public TimeScope timeScope { get; set; } = TimeScope.AllTime;
			public IScore localUserScore { get; set; }
			public uint maxRange { get; set; }
			public IScore[] scores { get; set; } = new IScore[0];
			public string title { get { return id; } }
			public bool loading { get { return false; } }
			/// <summary>
			/// Ignores the IDs. Unity's leaderboard keeps them so that loaded scores are limited to
			/// those users. Scores loaded here only ever belong to the local user anyway.
			/// </summary>
			public void SetUserFilter(string[] userIDs) { }
			public void LoadScores(Action<bool> callback) { m_Platform.LoadScores(this, callback); }
		}

		readonly User m_User;
		readonly Dictionary<string, long> m_Scores = new Dictionary<string, long>();
		readonly Dictionary<string, Achievement> m_Achievements = new Dictionary<string, Achievement>();

		public Local() { m_User = new User { m_Platform = this }; }

		public ILocalUser localUser { get { return m_User; } }
		public void Authenticate(ILocalUser user, Action<bool> callback) { m_User.authenticated = true; if (callback != null) callback(true); }
		public void LoadFriends(ILocalUser user, Action<bool> callback) { if (callback != null) callback(true); }
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }
		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Achievement a;
			if (!m_Achievements.TryGetValue(id, out a)) m_Achievements[id] = a = new Achievement { id = id };
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			a.lastReportedDate = DateTime.Now;
			if (callback != null) callback(true);
		}
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
		public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new List<IAchievement>(m_Achievements.Values).ToArray()); }
		public IAchievement CreateAchievement() { return new Achievement(); }
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long old;
			if (!m_Scores.TryGetValue(board ?? "", out old) || score > old) m_Scores[board ?? ""] = score;
			if (callback != null) callback(true);
		}
		IScore[] ScoresOf(string board)
		{
			long v;
			if (!m_Scores.TryGetValue(board ?? "", out v)) return new IScore[0];
			return new IScore[] { new Score { leaderboardID = board, value = v, date = DateTime.Now, userID = m_User.id, rank = 1 } };
		}
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(ScoresOf(leaderboardID)); }
		public ILeaderboard CreateLeaderboard() { return new Board { m_Platform = this }; }
		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			Board b = board as Board;
			if (b != null) { b.scores = ScoresOf(b.id); b.localUserScore = b.scores.Length > 0 ? b.scores[0] : null; b.maxRange = (uint)b.scores.Length; }
			if (callback != null) callback(true);
		}
		public bool GetLoading(ILeaderboard board) { return false; }
		public void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
		public void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }
	}
}
