// Stand-in for the Play Games sign-in and leaderboard service: sign-in always succeeds, each
// leaderboard keeps the best score reported to it (the game's boards are clear times in seconds, so
// the lowest), and the leaderboard screen prints them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		private static PlayGamesPlatform sInstance;
		private readonly Dictionary<string, long> mBest = new Dictionary<string, long>();

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config)
		{
			sInstance = new PlayGamesPlatform();
		}

		/// <summary>Routes UnityEngine.Social through this platform.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = sInstance;
			return sInstance;
		}

		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback)
		{
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!mBest.TryGetValue(board, out best) || score < best) mBest[board] = score;
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("leaderboards: " + mBest.Count);
			foreach (var board in mBest) Console.WriteLine("leaderboard " + board.Key + ": " + board.Value);
		}
	}
}
