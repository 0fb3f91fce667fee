using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game played on the example's scene as the example plays it: frames, tilt, touches and taps,
/// with its own PlayerPrefs file, a seeded Random, and what the player sees and hears in Output.
/// </summary>
public abstract class Play : IDisposable
{
	protected const float FRAME = 1f / 60f;
	protected readonly StringWriter Output = new StringWriter();
	private readonly TextWriter mConsole = Console.Out;

	protected Play()
	{
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		Console.SetOut(Output);
		Restart();
	}

	public void Dispose()
	{
		Console.SetOut(mConsole);
		File.Delete(PlayerPrefs.path);
	}

	/// <summary>A new run of the game, with the progress saved so far.</summary>
	protected static void Restart()
	{
		UnityEngine.Random.InitState(1);
		GameScene.Build();
		Host.Step(FRAME);
	}

	protected static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60f); i++) Host.Step(FRAME);
	}

	protected static bool WaitUntil(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 60f && !condition(); i++) Host.Step(FRAME);
		return condition();
	}

	protected static GameObject Find(string name)
	{
		return Host.Find(name);
	}

	protected static void Tap(string name, string message, object value = null)
	{
		Find(name).SendMessage(message, value);
	}

	protected static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	protected static GameController Game { get { return Find("camera").GetComponent<GameController>(); } }
	protected static int WallLife { get { return Get<int>(Game, "mLife"); } }
	protected static int Score { get { return Get<int>(Game, "mScore"); } }

	protected int Count(string line)
	{
		return Output.ToString().Split('\n').Count(l => l.TrimEnd('\r') == line);
	}

	/// <summary>
	/// A round set up; started by its first shot unless standBy; spawning and assists off unless
	/// asked for.
	/// </summary>
	protected static void StartRound(bool standBy = false, bool spawn = false, int mode = 0, bool assists = false)
	{
		Game.enabled = spawn;
		Find("assist1").SetActive(assists);
		Find("assist2").SetActive(assists);
		Tap("camera", "StartGame", mode);
		if (!standBy) Tap("gun", "Shoot");
		Host.Step(FRAME);
	}

	/// <summary>A zombie of the scene's template (0 plain, 1 hungry, 2 dash) walking to the wall.</summary>
	protected static EnemyModel Zombie(int template, float x, float y)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(Game.enemies[template], new Vector3(x, y, 0f), Quaternion.identity);
		var enemy = go.GetComponent<EnemyModel>();
		enemy.targets = Game.wallTargets;
		enemy.isActive = true;
		return enemy;
	}

	/// <summary>A bullet of the first weapon where the target is: it hits on the next frame.</summary>
	protected static void Hit(GameObject target)
	{
		var weapon = Find("actor").GetComponent<ActorController>().weapons[0];
		UnityEngine.Object.Instantiate(weapon, target.transform.position, Quaternion.identity);
		Host.Step(FRAME);
	}
}
