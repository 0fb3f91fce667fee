/*
 * Plays the game's jobs on the example's scene through the helpers of Play. Tap calls a named
 * method on a named object, optionally with a value, and Wait, WaitUntil and Host.Step advance
 * frames, with WaitUntil reporting whether its condition came true in time. Checks read
 * GameController's state and Data, private fields fetched by Get, and how many printed lines Count
 * finds, such as the "text name: value" lines the Text stub prints or "sound sfx11". Progress
 * tests save Data and call Restart to see it load again.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test a job of the game, played on the example's scene.</summary>
public class JobTests : Play
{
	[Fact]
	public void CoverShowsFameLevelAndBossModeOnlyOnceCleared()
	{
		// With a precision argument, xUnit rounds both floats to that many decimals before
		// comparing, so 6.58 here and -0.09 in the camera test stand for small ranges, not exact
		// values.
		Assert.Equal(6.58f, Camera.main.orthographicSize, 2);
		Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
		Assert.Equal(GameController.GameState.IFSTAGE, GameController.State);
		Assert.Equal(1, Count("text fame: Fame LV.0"));
		Assert.Equal(1, Count("text normalmode: Touch to start"));
		Assert.False(Find("bossmode").activeSelf);

		// A level of 3 and a cleared game, once saved and reloaded by Restart, turn the cover's
		// texts to Fame LV.3 and Normal Mode and show the boss mode object.
		GameController.Data.level = 3;
		GameController.Data.isCleared = true;
		GameController.Data.Save();
		Restart();
		Assert.Equal(1, Count("text fame: Fame LV.3"));
		Assert.Equal(1, Count("text normalmode: Normal Mode"));
		Assert.True(Find("bossmode").activeSelf);
	}

	[Fact]
	public void StartGameSetsUpTheRoundAndTheFirstShotStartsIt()
	{
		// Wall level 2 gives 500 life, against 150 at level 0 and 1000 at level 3 in the progress
		// test. Ammo level 3 gives weapon type 2 with a 30-round magazine, and no bombs leaves
		// CanBomb false.
		GameController.Data.lvlWall = 2;
		GameController.Data.lvlAmmo = 3;
		GameController.Data.numBomb = 0;
		Tap("camera", "StartGame", 0);

		Assert.Equal(GameController.GameState.StandBy, GameController.State);
		Assert.Equal(500, WallLife);
		Assert.Equal(2, Find("actor").GetComponent<ActorController>().weaponType);
		Assert.Equal(30, Get<int>(Game, "mMagazine"));
		Assert.True(GameController.CanShoot && GameController.CanMeat && !GameController.CanBomb);

		// The round stays in StandBy until the first shot, which starts it, the music and one
		// gunshot sound.
		Tap("gun", "Shoot");
		Assert.Equal(GameController.GameState.Started, GameController.State);
		Assert.Equal(1, Count("sound music"));
		Assert.Equal(1, Count("sound sfx11"));
	}

	[Fact]
	public void TiltAimsAndHeldFireRepeatsAtTheWeaponsDelay()
	{
		StartRound();
		// A tilt of 0.3 held for two seconds carries the aim about 1.8 to the side, while y stays
		// pinned at MAX_BOTTOM.
		Input.acceleration = new Vector3(0.3f, 0f, 0f);
		Wait(2f);
		var aim = Find("aim").transform.position;
		Assert.Equal(1.8f, aim.x, 1);
		Assert.Equal(GameController.MAX_BOTTOM, aim.y);

		Tap("gun", "StartShoot");
		Tap("gun", "Shoot");
		Tap("aim", "Fire");
		// Single also proves that the presses fired exactly one bullet.
		var bullet = Host.ActiveObjects().Single(go => go.name == "bullet0(Clone)");
		var flight = bullet.GetComponent<Rigidbody2D>().velocity.normalized;
		// The cast to Vector2 drops z, so the bullet's flight and the line from actor to aim are
		// compared in the plane. As unit vectors they must differ by under 0.05, and the speed
		// must be 12.
		var toAim = ((Vector2)(aim - Find("actor").transform.position)).normalized;
		Assert.True(Vector2.Distance(flight, toAim) < 0.05f);
		Assert.Equal(12f, bullet.GetComponent<Rigidbody2D>().velocity.magnitude, 3);

		Wait(1f);
		Tap("aim", "UnFire");
		Wait(1f);
		// The press shoots, then the hold at 0, 0.3, 0.6 and 0.9 seconds; the release stops it.
		Assert.Equal(5, Count("sound sfx11"));
	}

	[Fact]
	public void ZombiesSpawnAndWalkToTheWall()
	{
		// With spawning on, one second is enough for one enemy to be active and headed for a wall
		// target. Another second must move it more than 0.5 downwards.
		StartRound(spawn: true);
		Wait(1f);
		var zombie = Host.ActiveObjects().First(go => go.tag == "enemy").GetComponent<EnemyModel>();
		Assert.True(zombie.isActive);
		Assert.Equal(1, GameController.ActiveEnemy);
		Assert.Contains(zombie.getTarget(), Game.wallTargets);
		float y = zombie.transform.position.y;
		Wait(1f);
		Assert.True(zombie.transform.position.y < y - 0.5f);
	}

	[Fact]
	public void ThrownBombExplodesAtTheReticle()
	{
		StartRound(standBy: true);
		// The zombie starts with 10 life, so the blast's 3 damage leaves 7 and it is still alive
		// to be pushed.
		var zombie = Zombie(0, 1f, 0.5f);
		zombie.life = 10;
		Tap("aim", "ThrowBomb");
		// The reticle moves while the bomb is held. The explosion must land within 0.01 of where
		// the reticle was on release, and the stock drops from the default 10 to 9.
		Input.acceleration = new Vector3(0.15f, 0f, 0f);
		Wait(0.5f);
		var target = Find("aim").transform.position;
		Tap("aim", "UnThrowBomb");
		Assert.Equal(9, GameController.Data.numBomb);

		Assert.True(WaitUntil(() => Count("sound sfx0") == 1, 2f));
		var explosion = Host.ActiveObjects().Single(go => go.name == "explosion(Clone)");
		Assert.True(Vector3.Distance(explosion.transform.position, target) < 0.01f);
		var before = zombie.transform.position;
		Wait(0.1f);
		Assert.Equal(7, zombie.life);
		// The zombie is knocked away: it ends farther from the blast than it was before.
		Assert.True(Vector3.Distance(zombie.transform.position, explosion.transform.position) > Vector3.Distance(before, explosion.transform.position));
	}

	[Fact]
	public void HungryZombieEatsTheThrownMeatThenGoesBackToTheWall()
	{
		StartRound(standBy: true);
		var zombie = Zombie(1, 1.5f, 1f);
		// One meat is thrown, taking the stock from 10 to 9, and its tag is how the test finds it.
		Tap("aim", "ThrowMeal");
		Input.acceleration = new Vector3(0f, -0.1f, 0f);
		Wait(0.5f);
		Tap("aim", "UnThrowMeal");
		Assert.Equal(9, GameController.Data.numMeat);
		var meat = Host.ActiveObjects().Single(go => go.tag == "meal");

		Assert.True(WaitUntil(() => zombie.getTarget() == meat, 3f));
		// meat == null holds once the meat is destroyed, since the stub's Object compares
		// destroyed objects equal to null. One more frame lets the zombie pick a wall target
		// again.
		Assert.True(WaitUntil(() => meat == null, 10f));
		Host.Step(FRAME);
		Assert.Contains(zombie.getTarget(), Game.wallTargets);
	}

	[Fact]
	public void NukeWashesTheScreen()
	{
		StartRound();
		var zombie = Zombie(0, 0f, 1f);
		var boss = Find("boss1").GetComponent<Boss3Model>();
		boss.Go();
		Tap("nuke", "Launch");
		Assert.True(WaitUntil(() => Count("sound sfx14") == 1, 4f));
		Host.Step(FRAME);
		Assert.True(Find("camera").GetComponent<CameraShake>().shake > 0.9f);
		Assert.True(WaitUntil(() => !zombie.isActive, 1f));
		// The boss starts with 30 life, as the shooting boss test shows. The nuke's 100 damage
		// leaves -70, so life is not held at zero.
		Assert.Equal(30 - 100, Get<int>(boss, "mLife"));
	}

	[Fact]
	public void AssistsFireAtANearZombieThenKeepFiringAtABoss()
	{
		StartRound(assists: true);
		// The first shot proves the assists fire at a near zombie. The zombie is then destroyed so
		// only the boss is left, and the shot count is taken after a second of waiting.
		var zombie = Zombie(0, -2f, 0f);
		Assert.True(WaitUntil(() => Count("sound sfx11") > 0, 1f));
		UnityEngine.Object.Destroy(zombie.gameObject);
		var boss = Find("boss1");
		boss.GetComponent<Boss3Model>().Go();
		Wait(1f);
		int shots = Count("sound sfx11") + Count("sound sfx12");
		for (int i = 0; i < 120; i++)
		{
			Host.Step(FRAME);
			// On every one of the 120 frames, assist1 must still have the boss as its target.
			Assert.Equal(boss, Get<GameObject>(Find("assist1").GetComponent<AssistModel>(), "mTarget"));
		}
		// Two assists, one shot each every 0.4 seconds.
		Assert.Equal(10, Count("sound sfx11") + Count("sound sfx12") - shots);
	}

	[Fact]
	public void ChargingBossHitsTheWallAndDiesWithScore()
	{
		StartRound(assists: true);
		var boss = Find("boss1").GetComponent<Boss3Model>();
		boss.Go();
		// The wall starts at 150, and one charge takes exactly the boss's damage, with one crash
		// sound and a shake.
		Assert.True(WaitUntil(() => WallLife < 150, 20f));
		Assert.Equal(150 - boss.damage, WallLife);
		Assert.Equal(1, Count("sound sfx2"));
		Assert.True(Find("camera").GetComponent<CameraShake>().shake > 0f);

		// 30 damage matches the boss's starting life, so it dies and the round scores 2000.
		boss.OnDamage(30);
		Assert.True(WaitUntil(() => !boss.isActive, 5f));
		Assert.Equal(2000, Score);
	}

	[Fact]
	public void WormBossSpawnsWormsFallsAndDies()
	{
		StartRound();
		var boss = Find("boss2").GetComponent<Boss1Model>();
		boss.Go();
		Assert.True(WaitUntil(() => Host.ActiveObjects().Any(go => go.name == "worm(Clone)"), 10f));
		// Hit sits inside the condition, so the boss is hit once on each poll, first until it
		// reaches state 2 and then until it is inactive.
		Assert.True(WaitUntil(() => { Hit(boss.gameObject); return Get<int>(boss, "mState") == 2; }, 5f));
		Assert.True(WaitUntil(() => { Hit(boss.gameObject); return !boss.isActive; }, 30f));
		Assert.Equal(2000, Score);
	}

	[Fact]
	public void ShootingBossMinionsAbsorbShotsAndItsBulletExplodesOnTheWall()
	{
		StartRound();
		var boss = Find("boss3").GetComponent<Boss2Model>();
		boss.Go();
		// A hit on the minion plays sfx16 but leaves the boss at its full 30 life.
		Hit(Find("minion1"));
		Assert.Equal(1, Count("sound sfx16"));
		Assert.Equal(30, Get<int>(boss, "mLife"));

		Assert.True(WaitUntil(() => WallLife < 150, 20f));
		// The boss's bullet takes 10 from the wall's 150 and leaves an explosion behind.
		Assert.Equal(140, WallLife);
		Assert.Contains(Host.ActiveObjects(), go => go.name == "explosion(Clone)");

		Assert.True(WaitUntil(() => { Hit(boss.gameObject); return !boss.isActive; }, 30f));
		Assert.Equal(2000, Score);
	}

	[Fact]
	public void RoundIsLostWhenTheWallBreaksAndClearedWhenTheLastBossIsBeaten()
	{
		StartRound(spawn: true);
		// 150 damage empties a level-0 wall of 150, which loses the round: the result screen
		// shows, the state goes back to IFSTAGE and no clear is recorded.
		Tap("camera", "OnWallDamage", 150);
		Assert.Equal(GameController.GameScreen.Result, Game.GetCurrentScreen());
		Assert.Equal(GameController.GameState.IFSTAGE, GameController.State);
		Assert.False(GameController.Data.nowCleared);

		Tap("camera", "BackToMain");
		// Mode 1 brings the bosses one at a time. Reset of the current one plus one frame wakes
		// the next, and only after the third does the result screen come with both clear flags
		// set.
		StartRound(spawn: true, mode: 1);
		var charger = Find("boss1").GetComponent<Boss3Model>();
		var worm = Find("boss2").GetComponent<Boss1Model>();
		var shooter = Find("boss3").GetComponent<Boss2Model>();
		Assert.True(charger.isActive && !worm.isActive);
		charger.Reset();
		Host.Step(FRAME);
		Assert.True(worm.isActive && !shooter.isActive);
		worm.Reset();
		Host.Step(FRAME);
		Assert.True(shooter.isActive);
		Assert.Equal(GameController.GameScreen.Setup, Game.GetCurrentScreen());
		shooter.Reset();
		Host.Step(FRAME);
		Assert.Equal(GameController.GameScreen.Result, Game.GetCurrentScreen());
		Assert.True(GameController.Data.nowCleared && GameController.Data.isCleared);
	}

	[Fact]
	public void ResultCountsUpSavesShowsAnAdAndGoesBackToTheCover()
	{
		StartRound();
		// 25 scores of 100 make 2,500, printed with a thousands separator, and earn 50 coins, one
		// for each 50 points. The save shows in the PlayerPrefs file as a coins=50 line.
		for (int i = 0; i < 25; i++) Tap("camera", "GetScore", 100);
		Tap("camera", "OnWallDamage", 150);
		Assert.Equal(1, Count("text score: 2,500"));
		Assert.Equal(50, GameController.Data.coins);
		Assert.Contains("coins=50", File.ReadAllText(PlayerPrefs.path));

		// Three seconds let the result screen count up to its final texts, the level up, the back
		// button and the ad.
		Wait(3f);
		Assert.Equal("$50", Find("coins").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("476", Find("nextlevel").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(Find("levelpanel").activeSelf && Find("back").activeSelf);
		Assert.Equal(1, Count("text levelup: LV.0 > LV.1"));
		Assert.Equal(1, Count("ad interstitial shown"));

		Tap("camera", "BackToMain");
		Assert.Equal(1, Count("text fame: Fame LV.1"));
		Assert.Equal(GameController.GameScreen.Cover, Game.GetCurrentScreen());
	}

	[Fact]
	public void ShareLinksTheNumberKilled()
	{
		StartRound();
		// Three scores count as three kills in the shared message, and the Debug.Log stub's "log "
		// prefix shows the post is logged.
		for (int i = 0; i < 3; i++) Tap("camera", "GetScore", 100);
		Tap("camera", "OnWallDamage", 150);
		Tap("camera", "Share");
		Assert.Contains("\"I just killed 3 zombies.\"", Output.ToString());
		Assert.Contains("log post", Output.ToString());
	}

	[Fact]
	public void LeaderboardShowsTheFastestClearedTimeInSecondsAfterSignIn()
	{
		// Three cleared boss runs take 90, 60 and 75 seconds. The cleared time shows as hours,
		// minutes and seconds, so 90 seconds reads 00:01:30, and only the fastest, 60 seconds, is
		// kept in ticks and reported to the leaderboard in seconds.
		foreach (var seconds in new[] { 90f, 60f, 75f })
		{
			StartRound(mode: 1);
			GameController.Data.timePlaying = seconds;
			GameController.Data.nowCleared = true;
			Game.ChangeScreen(GameController.GameScreen.Result);
			Tap("camera", "BackToMain");
		}
		Assert.Equal(1, Count("text clearedtime: CLEARED TIME: 00:01:30"));
		Assert.Equal(TimeSpan.FromSeconds(60).Ticks, GameController.Data.timeBossCleared);
		Tap("camera", "ShowLB");
		Assert.Equal(1, Count("leaderboard LEADERBOARD_ID_BOSS: 60"));
	}

	[Fact]
	public void ProgressSavedInOneRunLoadsInTheNext()
	{
		var data = GameController.Data;
		// A fresh save starts at level 0 with no coins, 1 exp, 10 bombs and 10 meat, a 150-life
		// wall, weapon type 0 and a 30-round magazine.
		Assert.Equal((0, 0, 1, 10, 10), (data.level, data.coins, data.exp, data.numBomb, data.numMeat));
		Assert.Equal((150, 0, 30), (data.GetMaxLife(), data.getWeaponType(), data.getMagazine()));
		data.coins = 77;
		data.lvlWall = 3;
		// 12345678901 is above int.MaxValue, so this checks that the time is saved and loaded
		// wider than an int. Wall level 3 must load as 1000 max life.
		data.timeBossCleared = 12345678901L;
		data.Save();
		Restart();
		Assert.Equal((77, 1000, 12345678901L), (GameController.Data.coins, GameController.Data.GetMaxLife(), GameController.Data.timeBossCleared));
	}

	[Fact]
	public void CameraFitsPortraitAndShakes()
	{
		var camera = Camera.main.transform;
		// Both fits leave the camera at a y of about -0.09, and the centred one also sets an
		// orthographic size of 6.4.
		CameraHelper.AdjustCameraForPortrait();
		Assert.Equal(-0.09f, camera.position.y, 2);
		CameraHelper.AdjustCameraForPortraitCenter();
		Assert.Equal(6.4f, Camera.main.orthographicSize, 3);
		Assert.Equal(-0.09f, camera.position.y, 2);

		// Assert.Equal and NotEqual on Vector3 go through the stub's Equals, so equal means within
		// 1E-05. A shake of 0.5 must move the camera after one frame and have ended by 0.6
		// seconds.
		Host.Step(FRAME);
		var rest = camera.position;
		GameController.ShakeCamera(0.5f);
		Host.Step(FRAME);
		Assert.NotEqual(rest, camera.position);
		Wait(0.6f);
		Assert.Equal(rest, camera.position);
	}
}
