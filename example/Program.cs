using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's start: builds the scene, then plays frames and passes on what the player does, one
/// command a line from standard input, until the input ends.
///   wait SECONDS                    play frames at 60 a second
///   tilt X Y                        the device's tilt
///   touch N                         fingers on the screen
///   tap OBJECT MESSAGE [NUMBER]     what a button, a press or a release sends to a scene object
///   show                            each active object's name and position
/// </summary>
public static class Program
{
	private const float FRAME = 1f / 60f;

	public static void Main()
	{
		PlayerPrefs.path = "playerprefs.txt";
		UnityEngine.Random.InitState(1);
		GameScene.Build();
		Host.Step(FRAME);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				Run(words);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("error " + line + ": " + e.Message);
			}
		}
	}

	private static void Run(string[] words)
	{
		switch (words[0])
		{
		case "wait":
			int frames = (int)Math.Round(Number(words[1]) * 60f);
			for (int i = 0; i < frames; i++) Host.Step(FRAME);
			break;
		case "tilt":
			Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), 0f);
			break;
		case "touch":
			Input.touchCount = int.Parse(words[1]);
			break;
		case "tap":
			var target = Host.Find(words[1]);
			if (target == null) Console.WriteLine("error no object " + words[1]);
			else if (words.Length > 3) target.SendMessage(words[2], int.Parse(words[3]));
			else target.SendMessage(words[2]);
			break;
		case "show":
			foreach (var go in Host.ActiveObjects()) Console.WriteLine("at " + go.name + " " + go.transform.position);
			break;
		default:
			Console.WriteLine("error unknown command " + words[0]);
			break;
		}
	}

	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
