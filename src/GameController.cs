using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The controller on the main camera: loads the progress, switches the cover, set-up and result
/// screens, spawns the round's zombies and then the three bosses, and keeps the wall's life, the
/// magazine, the score and the kills.
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// The reticle's bounds: inside the visible field, above the wall.
	/// </summary>
	public const float MAX_WIDTH = 3.4f;
	public const float MAX_TOP = 6f;
	public const float MAX_BOTTOM = -3f;
	public static Color COLOR_ENEMY_DAMAGE = new Color(1f, 0.4f, 0.4f);

	/// <summary>
	/// IFSTAGE is outside a round (zombies wander and do no damage); StandBy waits for the round's
	/// first shot.
	/// </summary>
	public enum GameState { IFSTAGE, StandBy, Started, PAUSE }
	public enum GameScreen { Cover, Setup, Result }

	private const float TIME_TO_RELOAD = 1.5f;

	public static GameState State;
	public static int GunDown;
	public static bool CanShoot;
	public static bool CanBomb;
	public static bool CanMeat;
	public static int ActiveEnemy;
	public static PersistanceData Data;

	public List<GameObject> enemies;
	public List<GameObject> spawns;
	public List<GameObject> wallTargets;
	public int numEnemy;
	public float timeToSpawn;
	public GameObject actor;

	private GameScreen mScreen;
	private int mLife;
	private int mMagazine;
	private int mScore;
	private int mKilled;
	private int mSpawned;
	private float mTimeSpawn;
	private float mTimeReload;
	/// <summary>
	/// How many bosses have come this round; the last of them is the one on the field.
	/// </summary>
	private int mBossCount;
	private Boss3Model mBoss3;
	private Boss1Model mBoss1;
	private Boss2Model mBoss2;

	// Use this for initialization
	void Start () {
		Data = ScriptableObject.CreateInstance<PersistanceData>();
		Data.Load();

		CameraHelper.AdjustCameraForPortrait();

		mBoss3 = FindObjectOfType<Boss3Model>();
		mBoss1 = FindObjectOfType<Boss1Model>();
		mBoss2 = FindObjectOfType<Boss2Model>();

		ChangeScreen(GameScreen.Cover);
	}

	// Update is called once per frame
	void Update () {
		if (State != GameState.Started)
			return;

		Data.timePlaying += Time.deltaTime;

		if (!CanShoot) {
			mTimeReload -= Time.deltaTime;
			if (mTimeReload <= 0f) {
				mMagazine = Data.getMagazine();
				CanShoot = true;
			}
		}

		if (mBossCount == 0) {
			// Normal mode spawns the zombies first, a few seconds apart; boss mode skips them.
			if (Data.gameMode == 0 && mSpawned < numEnemy) {
				mTimeSpawn -= Time.deltaTime;
				if (mTimeSpawn <= 0f) {
					mTimeSpawn = timeToSpawn;
					SpawnEnemy();
				}
			} else if (Data.gameMode != 0 || ActiveEnemy <= 0) {
				NextBoss();
			}
		} else if (!IsBossActive(mBossCount)) {
			if (mBossCount == 3) {
				Data.nowCleared = true;
				Data.isCleared = true;
				ChangeScreen(GameScreen.Result);
			} else {
				NextBoss();
			}
		}
	}

	private void SpawnEnemy() {
		GameObject template = enemies[UnityEngine.Random.Range(0, enemies.Count)];
		GameObject spawn = spawns[UnityEngine.Random.Range(0, spawns.Count)];
		GameObject enemy = Instantiate(template, spawn.transform.position, Quaternion.identity) as GameObject;
		EnemyModel model = enemy.GetComponent<EnemyModel>();
		model.targets = new List<GameObject>(wallTargets);
		model.isActive = true;
		mSpawned++;
		ActiveEnemy++;
	}

	/// <summary>
	/// The bosses come one at a time: the charging Boss3Model, the worm Boss1Model, then the
	/// shooting Boss2Model.
	/// </summary>
	private void NextBoss() {
		mBossCount++;
		if (mBossCount == 1) {
			mBoss3.Go();
		} else if (mBossCount == 2) {
			mBoss1.Go();
		} else {
			mBoss2.Go();
		}
	}

	private bool IsBossActive(int number) {
		if (number == 1)
			return mBoss3.isActive;
		if (number == 2)
			return mBoss1.isActive;
		return mBoss2.isActive;
	}

	public GameScreen GetCurrentScreen() {
		return mScreen;
	}

	public void ChangeScreen(GameScreen screen) {
		mScreen = screen;
		switch (screen) {
		case GameScreen.Cover:
			State = GameState.IFSTAGE;
			GetComponent<CoverController>().Init();
			break;
		case GameScreen.Setup:
			// The last round's zombies go; each counts itself down in OnDestroy at the end of the
			// frame, which brings ActiveEnemy to 0.
			GameObject[] leftovers = GameObject.FindGameObjectsWithTag("enemy");
			foreach (var enemy in leftovers) {
				Destroy(enemy);
			}
			ActiveEnemy = leftovers.Length;
			ResetBosses();

			mLife = Data.GetMaxLife();
			actor.GetComponent<ActorController>().weaponType = Data.getWeaponType();
			mMagazine = Data.getMagazine();
			CanShoot = true;
			CanBomb = Data.numBomb > 0;
			CanMeat = Data.numMeat > 0;
			mScore = 0;
			mKilled = 0;
			mSpawned = 0;
			mTimeSpawn = 0f;
			mBossCount = 0;
			Data.timePlaying = 0f;
			Data.nowCleared = false;
			State = GameState.StandBy;
			Debug.Log(string.Format("Wall {0}, weapon {1}, magazine {2}, bombs {3}, meat {4}", mLife, Data.getWeaponType(), mMagazine, Data.numBomb, Data.numMeat));
			break;
		case GameScreen.Result:
			State = GameState.IFSTAGE;
			ResetBosses();
			GetComponent<ResultController>().Init(mScore, TimeSpan.FromSeconds(Data.timePlaying).Ticks, mKilled);
			break;
		}
	}

	private void ResetBosses() {
		if (mBoss3.isActive)
			mBoss3.Reset();
		if (mBoss1.isActive)
			mBoss1.Reset();
		if (mBoss2.isActive)
			mBoss2.Reset();
	}

	public void ShootBullet() {
		mMagazine--;
		if (mMagazine <= 0) {
			CanShoot = false;
			mTimeReload = TIME_TO_RELOAD;
		}
	}

	public void UseBomb() {
		Data.numBomb--;
		CanBomb = Data.numBomb > 0;
	}

	public void UseMeat() {
		Data.numMeat--;
		CanMeat = Data.numMeat > 0;
	}

	public void GetScore(int score) {
		mScore += score;
		mKilled++;
	}

	public void OnWallDamage(int damage) {
		if (State != GameState.Started)
			return;

		mLife -= damage;
		if (mLife <= 0) {
			mLife = 0;
			Debug.Log("The wall is broken");
			ChangeScreen(GameScreen.Result);
		}
	}

	public void ShowInterstitialAds() {
		Ads.Interstitial.Show();
	}

	public static void ShakeCamera(float time) {
		Camera.main.GetComponent<CameraShake>().shake = time;
	}
}
