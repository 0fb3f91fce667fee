/*
 * Checks the game's rules through the Play harness: each test builds a fresh scene with its own
 * prefs file, drives frames, taps and direct calls on components, then reads private fields by
 * reflection and the sound and text lines written to Output. Most tests start a round first.
 * GameController.Data and GameController.State are shared statics that carry state from one call
 * to the next within a test, so the order of taps, direct assignments and frame steps matters.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
	[Fact]
	public void ExpCarriesOverLevelsAndStopsAtTheTop()
	{
		var data = GameController.Data;
		// Adding 600 is expected to raise two levels and carry the rest over to exp 701; adding 1
		// more then gains no level and leaves exp at 700.
		Assert.Equal(2, data.AddEXP(600));
		Assert.Equal((2, 701), (data.level, data.exp));
		Assert.Equal(0, data.AddEXP(1));
		Assert.Equal(700, data.exp);

		// One level below the top, a huge amount must stop at maxLevel; from there AddEXP gains
		// nothing, and GetNextEXP gives 0 for any level past the top.
		data.level = data.maxLevel - 1;
		data.exp = 1;
		data.AddEXP(1000000);
		Assert.Equal(data.maxLevel, data.level);
		Assert.Equal(0, data.AddEXP(5));
		Assert.Equal(100000, data.GetNextEXP(data.maxLevel));
		Assert.Equal(0, data.GetNextEXP(data.maxLevel + 1));

		// setMaxScore keeps only the larger of the two values.
		data.setMaxScore(300);
		data.setMaxScore(200);
		Assert.Equal(300, data.maxScore);
	}

	[Fact]
	public void ResultPaysCoinsByLevelAndExpByKillsAndMinutes()
	{
		var result = Find("camera").GetComponent<ResultController>();
		var data = GameController.Data;
		// Level 0 counts as 1; under a minute counts as one minute.
		result.Init(1240, TimeSpan.FromSeconds(30).Ticks, 25);
		// Score 1240 with the level counted as 1 pays 24 coins, which is 1240 / 50 truncated.
		Assert.Equal((24, 1, 476), (data.coins, data.level, data.exp));

		data.level = 3;
		data.exp = 1000;
		// At level 3 the same score pays 3 × 24 = 72 more coins.
		result.Init(1240, TimeSpan.FromMinutes(3.5).Ticks, 25);
		Assert.Equal((24 + 72, 925), (data.coins, data.exp));

		// At maxLevel no exp is added, and the next-level text must read Full exactly once.
		data.level = data.maxLevel;
		result.Init(0, TimeSpan.FromMinutes(5).Ticks, 40);
		Assert.Equal(925, data.exp);
		Assert.Equal(1, Count("text nextlevel: Full"));
	}

	[Fact]
	public void TouchSkipsTheCountUpToTheSavedValues()
	{
		StartRound();
		// Fifty scores of 100 make 5000, and 150 wall damage ends the round, so the result screen
		// starts counting up.
		for (int i = 0; i < 50; i++) Tap("camera", "GetScore", 100);
		Tap("camera", "OnWallDamage", 150);
		Wait(2.1f);
		// One touch must jump every counter to its end: nothing left to add, $100 in total (5000 /
		// 50), and the level panel and share button shown.
		Input.touchCount = 1;
		Host.Step(FRAME);
		Assert.Equal("+$0", Find("getcoins").GetComponent<Text>().text);
		Assert.Equal("$100", Find("coins").GetComponent<Text>().text);
		Assert.Equal(GameController.Data.exp.ToString(), Find("nextlevel").GetComponent<Text>().text);
		Assert.True(Find("levelpanel").activeSelf && Find("share").activeSelf);
	}

	[Fact]
	public void WormBossTakesNoHitsWhileEnteringAndDiesOnlyWhenAFallEnds()
	{
		StartRound();
		var boss = Find("boss2").GetComponent<Boss1Model>();
		boss.Go();
		// While the boss is still entering, a hit must leave its life at 30.
		Wait(1f);
		Hit(boss.gameObject);
		Assert.Equal(30, Get<int>(boss, "mLife"));

		Assert.True(WaitUntil(() => Get<int>(boss, "mState") == 0, 10f));
		// Damage beyond its life does not deactivate it; only hits that bring it to state 3 finish
		// it, scoring 2000.
		boss.OnDamage(40);
		Wait(2f);
		Assert.True(boss.isActive);
		Assert.True(WaitUntil(() => { Hit(boss.gameObject); return Get<int>(boss, "mState") == 3; }, 5f));
		Assert.Equal(2000, Score);
	}

	[Fact]
	public void ChargingBossLosesFallLifeOnlyWhileWaiting()
	{
		StartRound();
		var boss = Find("boss1").GetComponent<Boss3Model>();
		boss.Go();
		Assert.True(WaitUntil(() => Get<int>(boss, "mState") == 0, 10f));
		// Hits in state 0 take its life down to 20 without changing its state.
		for (int i = 0; i < 10; i++) Hit(boss.gameObject);
		Assert.Equal(20, Get<int>(boss, "mLife"));
		Assert.Equal(0, Get<int>(boss, "mState"));

		// In state 1, hits must reach state 4 within a second, costing exactly fallLife more life,
		// while the wall keeps all 150.
		Assert.True(WaitUntil(() => Get<int>(boss, "mState") == 1, 10f));
		Assert.True(WaitUntil(() => { Hit(boss.gameObject); return Get<int>(boss, "mState") == 4; }, 1f));
		Assert.Equal(20 - boss.fallLife, Get<int>(boss, "mLife"));
		Assert.Equal(150, WallLife);
	}

	[Fact]
	public void ANukeOnDyingBossesScoresThemNoSecondTime()
	{
		StartRound();
		var charger = Find("boss1").GetComponent<Boss3Model>();
		var worm = Find("boss2").GetComponent<Boss1Model>();
		var shooter = Find("boss3").GetComponent<Boss2Model>();
		charger.Go();
		worm.Go();
		shooter.Go();
		// The first nuke must score the three bosses 6000 in total; the second, sent while they
		// are dying, adds no score and no fourth sfx3.
		Tap("nukebomb", "WashScreen");
		Assert.True(WaitUntil(() => Score == 6000, 2f));
		Tap("nukebomb", "WashScreen");
		Assert.True(WaitUntil(() => !charger.isActive && !worm.isActive && !shooter.isActive, 5f));
		Assert.Equal(6000, Score);
		Assert.Equal(3, Count("sound sfx3"));
	}

	[Fact]
	public void PausedBossesHoldStillAndGoOnWhenResumed()
	{
		StartRound();
		var charger = Find("boss1").GetComponent<Boss3Model>();
		var shooter = Find("boss3").GetComponent<Boss2Model>();
		charger.Go();
		shooter.Go();
		Wait(0.5f);
		// The state is set directly, and one frame passes before positions are read, so they are
		// taken after the pause applies.
		GameController.State = GameController.GameState.PAUSE;
		Host.Step(FRAME);
		var at = (charger.transform.position, shooter.transform.position);
		Wait(1f);
		Assert.Equal(at, (charger.transform.position, shooter.transform.position));
		Assert.DoesNotContain("error", Output.ToString());

		// After resuming, both bosses must still reach state 0.
		GameController.State = GameController.GameState.Started;
		Assert.True(WaitUntil(() => Get<int>(charger, "mState") == 0 && Get<int>(shooter, "mState") == 0, 10f));
	}

	[Fact]
	public void ZombieStaggersWhenShotThenDiesWithScoreAndDropsABlinkingItem()
	{
		StartRound(standBy: true);
		var zombie = Zombie(0, 0f, 2f);
		// A drop rate of 1 makes this zombie drop an item.
		zombie.itemDropRate = 1f;
		Wait(0.5f);
		Hit(zombie.gameObject);
		// One bullet of the first weapon leaves life 2; while staggered the zombie shows the
		// damage color and moves at 0.1, and 0.3 s later it is white again and moves at 0.8.
		Assert.Equal(2, zombie.life);
		Assert.Equal(GameController.COLOR_ENEMY_DAMAGE, zombie.GetComponent<SpriteRenderer>().color);
		Assert.Equal(0.1f, zombie.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
		Wait(0.3f);
		Assert.Equal(0.8f, zombie.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
		Assert.Equal(Color.white, zombie.GetComponent<SpriteRenderer>().color);

		zombie.OnDamage(2);
		Assert.False(zombie.isActive);
		Assert.Equal(100, Score);
		// Enumerable.Range(18, 4) covers sfx18 to sfx21, and exactly one of them must play for the
		// death.
		Assert.Equal(1, Enumerable.Range(18, 4).Sum(i => Count("sound sfx" + i)));
		var other = Zombie(0, 2f, 2f);
		// A drop rate of 0 means the second zombie drops nothing, so Single finds just one item.
		other.itemDropRate = 0f;
		Host.Step(FRAME);
		other.OnDamage(3);
		Wait(1.6f);
		// Unity's overloaded == reports destroyed objects as null.
		Assert.True(zombie == null && other == null);
		var item = Host.ActiveObjects().Single(go => go.name == "item(Clone)");
		// The item stays visible for 4.5 s, then blinks off within a second and is destroyed
		// within three more.
		Wait(4.5f);
		Assert.True(item.GetComponent<SpriteRenderer>().enabled);
		Assert.True(WaitUntil(() => !item.GetComponent<SpriteRenderer>().enabled, 1f));
		Assert.True(WaitUntil(() => item == null, 3f));
	}

	[Fact]
	public void ZombieAttacksTheWallEachSecondAndWandersOutsideARound()
	{
		StartRound();
		var zombie = Zombie(0, 1f, -3.4f);
		// The first attack must land within two seconds, and one more a second later leaves 140 of
		// 150.
		Assert.True(WaitUntil(() => WallLife < 150, 2f));
		Wait(1.05f);
		Assert.Equal(140, WallLife);

		// The remaining 140 damage empties the wall and ends the round, after which the zombie
		// wanders at 0.5 along one axis.
		Tap("camera", "OnWallDamage", 140);
		Wait(0.1f);
		var walk = zombie.GetComponent<Rigidbody2D>().velocity;
		Assert.Equal(0.5f, walk.magnitude, 3);
		Assert.True(walk.x == 0f || walk.y == 0f);
	}

	[Fact]
	public void DashZombieHaltsBelowItsLineThenDashes()
	{
		StartRound(standBy: true);
		var zombie = Zombie(2, 0f, 2.6f);
		var body = zombie.GetComponent<Rigidbody2D>();
		// Spawned at y 2.6, it walks until below 2, stands still for the next half second, then
		// moves at 3.
		Assert.True(WaitUntil(() => zombie.transform.position.y < 2f, 2f));
		Wait(0.5f);
		Assert.Equal(0f, body.velocity.magnitude);
		Wait(0.7f);
		Assert.Equal(3f, body.velocity.magnitude, 3);
	}

	[Fact]
	public void MealSurvivesAtZeroLifeAndFreesOnlyItsHungryEaters()
	{
		StartRound(standBy: true);
		var template = Find("aim").GetComponent<AimController>().mealObject;
		var meal = ((GameObject)UnityEngine.Object.Instantiate(template, Vector3.zero, Quaternion.identity)).GetComponent<MealModel>();
		var hungry = Zombie(1, 1f, 0f);
		var plain = Zombie(0, -1f, 0f);
		Host.Step(FRAME);
		// The plain zombie's target is saved to check that the meal leaves it unchanged.
		var plainTarget = plain.getTarget();
		meal.SendMessage("OpenMeal");
		Host.Step(FRAME);
		Assert.Equal(meal.gameObject, hungry.getTarget());

		// Eating 20 leaves the meal in place; the next bite releases the hungry zombie at once
		// while the plain one keeps its target, and the meal is gone a frame later.
		meal.EatMeal(20);
		Host.Step(FRAME);
		Assert.True(meal != null);
		meal.EatMeal(1);
		Assert.Null(hungry.getTarget());
		Assert.Equal(plainTarget, plain.getTarget());
		Host.Step(FRAME);
		Assert.True(meal == null);
	}

	[Fact]
	public void EmptyMagazineClicksUntilReloadedAndLastBombEmptiesTheThrow()
	{
		// With one bomb, a throw followed by a cancel uses it up, so the second throw plays no
		// second sfx7.
		GameController.Data.numBomb = 1;
		StartRound(spawn: true);
		// StartRound already fired one shot, so 29 more empty the magazine; the next tap plays
		// sfx22 instead of firing (sfx11 stays at 30), and reloading ends within 1.6 s.
		for (int i = 0; i < 29; i++) Tap("gun", "Shoot");
		Assert.False(GameController.CanShoot);
		Tap("gun", "Shoot");
		Assert.Equal(1, Count("sound sfx22"));
		Assert.Equal(30, Count("sound sfx11"));
		Wait(1.6f);
		Assert.True(GameController.CanShoot);

		Tap("aim", "ThrowBomb");
		Tap("aim", "UnThrowBomb");
		Assert.False(GameController.CanBomb);
		Tap("aim", "ThrowBomb");
		Assert.Equal(1, Count("sound sfx7"));
	}

	[Fact]
	public void BossesComeOnlyAfterEveryZombieAndANewRoundStartsClear()
	{
		// With two zombies in the round, the boss stays out while one is alive and must come
		// within two seconds of the last one dying.
		Game.numEnemy = 2;
		StartRound(spawn: true);
		Wait(2f);
		var boss = Find("boss1").GetComponent<Boss3Model>();
		var zombies = Host.ActiveObjects().Where(go => go.tag == "enemy").Select(go => go.GetComponent<EnemyModel>()).ToList();
		Assert.Equal(2, zombies.Count);
		zombies[0].OnDamage(3);
		Wait(2f);
		Assert.False(boss.isActive);
		zombies[1].OnDamage(3);
		Assert.True(WaitUntil(() => boss.isActive, 2f));

		Zombie(0, 0f, 3f);
		// Breaking the wall sends the boss away; going back to main and starting again clears
		// enemies and the counter, and before a first shot the wall takes no damage.
		Tap("camera", "OnWallDamage", 150);
		Assert.False(boss.isActive);
		Tap("camera", "BackToMain");
		Tap("camera", "StartGame", 0);
		Host.Step(FRAME);
		Assert.Empty(GameObject.FindGameObjectsWithTag("enemy"));
		Assert.Equal(0, GameController.ActiveEnemy);
		Tap("camera", "OnWallDamage", 50);
		Assert.Equal(150, WallLife);
	}
}
