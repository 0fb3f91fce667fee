/*
 * Builds the whole game scene in code, after clearing the host and setting the screen and input to
 * rest. It creates scene objects (the camera with its controllers, the sound player, the wall, the
 * actor, the aim, the nuke, the assists and three bosses) and wires the references the scripts
 * read. Templates made with Host.Prefab stay outside the scene, so only their clones act. Objects
 * made through Make join the scene and get Awake and Start on the next Host.Step. The small
 * helpers each build one kind of object with this scene's sizes and values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects that the game's scene holds, wired as the scene wires them, with
/// the clip events that the scripts expect from their animations. Sizes, speeds, lives and damages
/// are this scene's values. The camera sees x from -3.7 to 3.7 and y from -6.6 to 6.6: zombies come
/// from the top, the wall is near the bottom, the actor and the assists stand behind it.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		// Clearing first keeps a second Build from inheriting the last scene's objects, pending
		// destructions, contacts or Social.Active.
		Host.Clear();
		// Host.Visibility takes the view's half width from this ratio: a half height of 6.6 gives
		// 6.6 * 1080 / 1920 ≈ 3.71.
		Screen.width = 1080;
		Screen.height = 1920;
		Input.acceleration = Vector3.zero;
		Input.touchCount = 0;

		// The MainCamera tag lets Camera.main find this camera, which Host.Visibility and
		// GameController.ShakeCamera rely on.
		var camera = Make("camera", 0f, 0f, "MainCamera");
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		// GameController reaches CoverController and ResultController through its own
		// GetComponent, and ShakeCamera reaches CameraShake through Camera.main, so all four must
		// sit on this object.
		var game = camera.AddComponent<GameController>();
		var cover = camera.AddComponent<CoverController>();
		var result = camera.AddComponent<ResultController>();
		camera.AddComponent<CameraShake>();
		cover.txtFameLevel = Label("fame");
		cover.txtNormalMode = Label("normalmode");
		cover.txtBossMode = Label("bossmode");
		result.txtScore = Label("score");
		result.txtGetCoins = Label("getcoins");
		result.txtGetExp = Label("getexp");
		result.txtCoin = Label("coins");
		result.txtNextLV = Label("nextlevel");
		result.txtLevelUp = Label("levelup");
		result.txtClearedTime = Label("clearedtime");
		result.panelLevelup = Make("levelpanel", 0f, 0f);
		result.btnBack = Make("back", 0f, 0f);
		result.btnShare = Make("share", 0f, 0f);

		var sound = Make("sound", 0f, 0f).AddComponent<SoundManager>();
		sound.music = sound.gameObject.AddComponent<AudioSource>();
		sound.music.clip = new AudioClip { name = "music" };
		sound.sfx = sound.gameObject.AddComponent<AudioSource>();
		// PlaySFX indexes this array directly, so sound numbers run from 0 to 25.
		sound.sfxClips = new AudioClip[26];
		for (int i = 0; i < sound.sfxClips.Length; i++) sound.sfxClips[i] = new AudioClip { name = "sfx" + i };

		// The wall has a solid box and no body, so Host.Physics stops any solid body that would
		// newly overlap it: a 0.3 zombie circle is blocked once its centre would pass below -4.2 +
		// 0.2 + 0.3 = -3.7.
		var wall = Make("wall", 0f, -4.2f, "wall");
		wall.AddComponent<BoxCollider2D>().size = new Vector2(7.4f, 0.4f);
		var wallTargets = new List<GameObject> { Make("target0", -2f, -4.2f), Make("target1", 0f, -4.2f), Make("target2", 2f, -4.2f) };
		// Walk targets lie in the top part of the field and are shared by all three bosses.
		var walkTargets = new List<GameObject> { Make("walk0", -2f, 3.5f), Make("walk1", 2f, 3.5f), Make("walk2", 0f, 4.5f) };

		var explosion = Host.Prefab("explosion");
		explosion.tag = "bomb";
		var bombModel = explosion.AddComponent<BombModel>();
		bombModel.damage = 3;
		bombModel.bombForce = 600f;
		Circle(explosion, 1.5f, true);
		explosion.AddComponent<SpriteRenderer>();
		// Fires OnDestroyObject once, 0.5 s after the "boom" parameter is set. Because it does not
		// repeat, it fires again only after the condition has first failed.
		explosion.AddComponent<Animator>().events.Add(new ClipEvent("OnDestroyObject", 0.5f, "boom"));

		var item = Host.Prefab("item");
		item.AddComponent<DropItemModel>();
		item.AddComponent<SpriteRenderer>();
		var zombie = Zombie(Host.Prefab("zombie"), item, wallTargets);
		var hungry = Zombie(Host.Prefab("hungry"), item, wallTargets);
		hungry.GetComponent<EnemyModel>().isHungry = true;
		var dasher = Zombie(Host.Prefab("dasher"), item, wallTargets);
		var dash = dasher.AddComponent<DashSpAttack>();
		dash.speed = 3f;
		dash.stopDuration = 1f;
		dash.positionY = 2f;

		// SpawnEnemy picks a template and a spawn point at random. Its timer starts at 0 after
		// Setup, so the first zombie comes at once and the twelfth about 11 * 1.5 = 16.5 s later.
		game.enemies = new List<GameObject> { zombie, hungry, dasher };
		game.spawns = new List<GameObject> { Make("spawn0", -2.5f, 7f), Make("spawn1", 0f, 7f), Make("spawn2", 2.5f, 7f) };
		game.wallTargets = wallTargets;
		game.numEnemy = 12;
		game.timeToSpawn = 1.5f;

		var actor = Make("actor", 0f, -5.6f);
		game.actor = actor;
		actor.AddComponent<Animator>();
		var actorController = actor.AddComponent<ActorController>();
		actorController.startBulletPos = Child("muzzle", actor, 0f, 0.4f);
		// Setup sets weaponType from the saved data, and GetCurrentWeapon indexes this list, so
		// that value must stay within 0 to 4. Only the last bullet carries the explosion.
		actorController.weapons = new List<GameObject> {
			Bullet("bullet0", 12f, 0.3f, 1, null), Bullet("bullet1", 14f, 0.2f, 1, null), Bullet("bullet2", 14f, 0.15f, 2, null),
			Bullet("bullet3", 16f, 0.1f, 2, null), Bullet("bullet4", 10f, 0.5f, 3, explosion) };

		var bomb = Host.Prefab("bomb");
		var thrownBomb = bomb.AddComponent<ThrowModel>();
		thrownBomb.speed = 8f;
		// With bombObject set, ThrowModel makes and sets off an explosion where the bomb lands,
		// then destroys the bomb.
		thrownBomb.bombObject = explosion;
		bomb.AddComponent<SpriteRenderer>();
		var meat = Host.Prefab("meat");
		meat.tag = "meal";
		meat.AddComponent<ThrowModel>().speed = 8f;
		meat.AddComponent<MealModel>().life = 20;
		var meatBox = meat.AddComponent<BoxCollider2D>();
		meatBox.size = new Vector2(0.5f, 0.5f);
		// Host.Physics gathers only enabled colliders, so the flying meat touches nothing.
		meatBox.enabled = false;
		Circle(meat, 2.5f, true).enabled = false;
		meat.AddComponent<SpriteRenderer>();

		var aim = Make("aim", 0f, GameController.MAX_BOTTOM);
		var aimController = aim.AddComponent<AimController>();
		aim.AddComponent<LineRenderer>();
		// A disabled renderer counts as out of view in Host.Visibility.
		aim.AddComponent<SpriteRenderer>().enabled = false;
		aimController.actor = actor;
		aimController.bombObject = bomb;
		aimController.mealObject = meat;
		aimController.debugText = Label("debug").gameObject;
		// The tap command finds objects by name, so this object is reached as "gun".
		Make("gun", 0f, 0f).AddComponent<GunTrigger>().aimController = aimController;

		var nukeBomb = Make("nukebomb", 0f, 2f);
		nukeBomb.AddComponent<BombNukeModel>();
		nukeBomb.AddComponent<SpriteRenderer>().enabled = false;
		var nukeAnimator = nukeBomb.AddComponent<Animator>();
		// Host.Step advances only enabled animators, so WashScreen stays silent until this
		// animator is turned on. It then fires once after 0.5 s.
		nukeAnimator.enabled = false;
		nukeAnimator.events.Add(new ClipEvent("WashScreen", 0.5f));
		var nuke = Make("nuke", 0f, 10f).AddComponent<NukeModel>();
		nuke.source = Make("nukesource", 0f, 10f);
		nuke.target = Make("nuketarget", 0f, 2f);
		nuke.bomb = nukeBomb;

		// One bullet template serves both assists.
		var assistBullet = Bullet("assistbullet", 12f, 0.4f, 1, null);
		Assist("assist1", -3f, assistBullet);
		Assist("assist2", 3f, assistBullet);

		// Bosses wait at x far beyond ±3.7. GameController sends them in by type, so boss1 holds
		// Boss3Model, the first one to come.
		var charger = Boss("boss1", -13.46f).AddComponent<Boss3Model>();
		charger.life = 30;
		charger.score = 2000;
		charger.fallLife = 16;
		charger.damage = 40;
		charger.spawn = Make("boss1spawn", 0f, 8f);
		charger.targets = wallTargets;
		charger.walkTargets = walkTargets;

		var wormBoss = Boss("boss2", -16f);
		var wormModel = wormBoss.AddComponent<Boss1Model>();
		wormModel.life = 30;
		wormModel.score = 2000;
		wormModel.fallLifeMin = 8;
		wormModel.fallLifeMax = 14;
		wormModel.spawn = Make("boss2spawn", 0f, 8f);
		// The worm starts from the zombie template, then takes weaker, faster values.
		wormModel.worm = Zombie(Host.Prefab("worm"), item, wallTargets);
		var wormEnemy = wormModel.worm.GetComponent<EnemyModel>();
		wormEnemy.life = 1;
		wormEnemy.score = 20;
		wormEnemy.walkVelocity = 1.2f;
		wormModel.wormSpawn = Child("boss2mouth", wormBoss, 0f, -0.8f);
		wormModel.targets = wallTargets;
		wormModel.walkTargets = walkTargets;
		var wormAnimator = wormBoss.GetComponent<Animator>();
		// While "state" equals 1, each event fires once per stretch: OnAttack at 0.3 s with 0, at
		// 0.6 s with 1, then OnAttackEnd at 1 s. The argument makes Host pick the one-parameter
		// overload.
		wormAnimator.events.Add(new ClipEvent("OnAttack", 0.3f, "state=1") { argument = 0 });
		wormAnimator.events.Add(new ClipEvent("OnAttack", 0.6f, "state=1") { argument = 1 });
		wormAnimator.events.Add(new ClipEvent("OnAttackEnd", 1f, "state=1"));

		var shooter = Boss("boss3", -19f);
		var shooterModel = shooter.AddComponent<Boss2Model>();
		shooterModel.life = 30;
		shooterModel.score = 2000;
		shooterModel.fallLifeMin = 8;
		shooterModel.fallLifeMax = 14;
		shooterModel.spawn = Make("boss3spawn", 0f, 8f);
		shooterModel.walkTargets = walkTargets;
		shooterModel.bulletSpawn = Child("boss3gun", shooter, 0f, -0.8f).transform;
		shooterModel.minions = new List<GameObject> { Minion("minion1", shooter, 1.2f), Minion("minion2", shooter, -1.2f) };
		var bossBullet = Host.Prefab("bossbullet");
		var bossBulletModel = bossBullet.AddComponent<BossBullet>();
		bossBulletModel.speed = 2f;
		bossBulletModel.damage = 10;
		bossBulletModel.bombObject = explosion;
		bossBullet.AddComponent<Rigidbody2D>();
		// Unlike player bullets, this circle is solid, so the wall blocks it and both get
		// OnCollisionEnter2D.
		Circle(bossBullet, 0.25f, false);
		bossBullet.AddComponent<SpriteRenderer>();
		shooterModel.bullet = bossBullet;
		shooter.GetComponent<Animator>().events.Add(new ClipEvent("OnAttackEnd", 0.8f, "state=1"));
	}

	private static GameObject Make(string name, float x, float y, string tag = "Untagged")
	{
		// Untagged is the default, since several scripts look objects up by tag.
		var go = new GameObject(name) { tag = tag };
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	private static GameObject Child(string name, GameObject parent, float x, float y)
	{
		// The offset is added to the parent's position at build time.
		var child = Make(name, parent.transform.position.x + x, parent.transform.position.y + y);
		child.transform.parent = parent.transform;
		return child;
	}

	private static Text Label(string name)
	{
		return Make(name, 0f, 0f).AddComponent<Text>();
	}

	private static CircleCollider2D Circle(GameObject go, float radius, bool isTrigger)
	{
		// The collider is returned so a caller can disable it, as the meat does.
		var collider = go.AddComponent<CircleCollider2D>();
		collider.radius = radius;
		collider.isTrigger = isTrigger;
		return collider;
	}

	private static GameObject Zombie(GameObject go, GameObject item, List<GameObject> wallTargets)
	{
		// Setup finds leftover zombies by the "enemy" tag to destroy them.
		go.tag = "enemy";
		var enemy = go.AddComponent<EnemyModel>();
		enemy.walkVelocity = 0.8f;
		enemy.hitVelocity = 0.1f;
		enemy.life = 3;
		enemy.damage = 5;
		enemy.score = 100;
		enemy.itemDropRate = 0.3f;
		enemy.items = new List<GameObject> { item };
		enemy.isPlayDieSound = true;
		// Only the middle target is set here; clones made by SpawnEnemy get a copy of all three.
		enemy.targets = new List<GameObject> { wallTargets[1] };
		go.AddComponent<Rigidbody2D>();
		Circle(go, 0.3f, false);
		go.AddComponent<SpriteRenderer>();
		// Sends OnAnimeAttack every second while isAttack is set and isDie is not.
		go.AddComponent<Animator>().events.Add(new ClipEvent("OnAnimeAttack", 1f, "isAttack", "!isDie") { repeat = true });
		return go;
	}

	private static GameObject Bullet(string name, float speed, float delay, int damage, GameObject bombObject)
	{
		var go = Host.Prefab(name);
		go.tag = "bullet";
		var bullet = go.AddComponent<BulletModel>();
		bullet.speed = speed;
		bullet.delay = delay;
		bullet.damage = damage;
		bullet.bombObject = bombObject;
		go.AddComponent<Rigidbody2D>();
		// A trigger circle never blocks movement; it only reports OnTriggerEnter2D on first
		// overlap.
		Circle(go, 0.12f, true);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	private static void Assist(string name, float x, GameObject bullet)
	{
		var go = Make(name, x, -5.4f);
		var assist = go.AddComponent<AssistModel>();
		assist.startBulletPos = Child(name + "gun", go, 0f, 0.3f);
		assist.bulletObject = bullet;
		// Fires at the target every 0.4 s while isAttack is set.
		go.AddComponent<Animator>().events.Add(new ClipEvent("FireToTarget", 0.4f, "isAttack") { repeat = true });
	}

	/// <summary>A boss parked off the field, to the left.</summary>
	private static GameObject Boss(string name, float x)
	{
		var go = Make(name, x, 0f);
		// The body makes Host.Physics move the boss and check its pairs with other colliders.
		go.AddComponent<Rigidbody2D>();
		Circle(go, 0.7f, false);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Animator>();
		return go;
	}

	private static GameObject Minion(string name, GameObject boss, float x)
	{
		var go = Child(name, boss, x, 0f);
		go.AddComponent<Boss2MinionModel>();
		// A minion has no body, so Host.Physics checks it only against objects that have one, such
		// as bullets.
		Circle(go, 0.35f, true);
		go.AddComponent<SpriteRenderer>();
		return go;
	}
}
