// Stand-in for the engine's static services (Time, Input, Screen, Debug, PlayerPrefs, Social): the
// host sets the frame time, the device's tilt and touches and the screen size; PlayerPrefs keeps
// its keys in a file; Social hands on to the platform that is activated.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		public static Vector3 acceleration;
		public static int touchCount;
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("log " + message);
		}
	}

	/// <summary>Keys and values kept in the file at path, one "key=value" a line.</summary>
	public static class PlayerPrefs
	{
		private static string sPath = "playerprefs.txt";
		private static Dictionary<string, string> sValues;

		public static string path
		{
			get { return sPath; }
			set { sPath = value; sValues = null; }
		}

		private static Dictionary<string, string> Values()
		{
			if (sValues == null)
			{
				sValues = new Dictionary<string, string>();
				if (File.Exists(sPath))
				{
					foreach (var line in File.ReadAllLines(sPath))
					{
						int split = line.IndexOf('=');
						if (split > 0) sValues[line.Substring(0, split)] = line.Substring(split + 1);
					}
				}
			}
			return sValues;
		}

		public static bool HasKey(string key)
		{
			return Values().ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return HasKey(key) && int.TryParse(Values()[key], out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return HasKey(key) ? Values()[key] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			var lines = new List<string>();
			foreach (var pair in sValues) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(sPath, lines);
		}
	}

	public static class Social
	{
		public static ISocialPlatform Active;

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}
}
