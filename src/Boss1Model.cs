/*
 * Runs a boss as an integer state machine that is mirrored into the animator's state parameter.
 * State -1 descends, 0 walks between random waypoints while dropping worms, 1 stands still until
 * OnAttackEnd, 2 lies knocked down, 3 dies and 4 is gone. Hits in states 0 and 1 lower both mLife
 * and mFallLife, and when mFallLife reaches zero the boss falls. After the fall it either dies and
 * reports its score or stands again with a fresh threshold. Go arms it, while Reset and death move
 * it away by a fixed offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss1Model : MonoBehaviour {
	private const float BASE_LINE_Y = 3.5f;
	private static float TIME_TO_HIT = 0.05f;
	private static float TIME_TO_FALL = 1.25f;
	private static float TIME_TO_DIE = 1.5f;
	private static float TIME_TO_WORM = 1.6f;
	private const float SPEED_START = 0.8f;
	private const float SPEED_WALK = 1.4f;

	public bool isActive;
	public int life;
	public int score;
	public int fallLifeMin;
	public int fallLifeMax;
	public GameObject spawn;
	public GameObject worm;
	public GameObject wormSpawn;
	public List<GameObject> targets;
	public List<GameObject> walkTargets;

	private int mState;
	private int mLife;
	/// <summary>
	/// mFallLife holds the damage left before the next knockdown, rolled with integer Random.Range,
	/// which excludes the maximum. fallLifeMin 20 and fallLifeMax 40 give 20 to 39.
	/// </summary>
	private int mFallLife;
	private int mWalkIndex;
	private float mCurrentSpeed;
	private float mWalkTime;
	private float mTimeHit;
	private float mTimeFall;
	private float mTimeDie;
	/// <summary>
	/// mTimeWorm counts down to the next single worm during walking.
	/// </summary>
	private float mTimeWorm;
	private bool mIsHit;
	private GameObject mCurrentWalk;
	private Rigidbody2D mRigid;
	private Animator mAnimator;
	private SpriteRenderer mSprite;
	private GameController mCtrl;

	void ChangeState(int newState) {
		mState = newState;
		// The animator's state parameter follows mState, so animation transitions are driven by
		// this integer.
		mAnimator.SetInteger ("state", newState);
	}

	public void Go() {
		isActive = true;
		mAnimator.Play ("boss_walk");
		// Go sets mState directly and plays boss_walk explicitly, so the animator's state
		// parameter keeps its previous value.
		mState = -1;
		mLife = life;
		transform.position = spawn.transform.position;
		mCurrentSpeed = SPEED_START;
	}

	public void Reset() {
		ChangeState (0);
		// Reset and death move the boss by the same fixed offset to take it out of play.
		transform.Translate (-13.46f, -6.11f, 0f);
		isActive = false;
	}

	public void OnDamage(int damage) {
		mLife -= damage;
		mIsHit = true;
		mTimeHit = 0f;
		mSprite.color = GameController.COLOR_ENEMY_DAMAGE;
	}

	public void OnNuke(int damage) {
		// A dying boss has fallen for good: a nuke neither knocks it down again nor scores it twice.
		if (!isActive || mState == 3) {
			return;
		}

		// A nuke knocks the boss down at once, whatever mFallLife holds.
		OnDamage (damage);
		ChangeState (2);
		mTimeFall = TIME_TO_FALL;
		mRigid.velocity = Vector2.zero;
	}

	public void OnAttack(int index) {
		if (!isActive) {
			return;
		}

		// Index 1 waits until health is at or below half. With life 100, it proceeds at mLife 50
		// but not at 51.
		if (index == 1 && mLife > life / 2)
			return;

		SoundManager.getInstance ().PlaySFX (24);

		// One worm is spawned for each entry in targets, and each is sent toward its own target.
		foreach (var target in targets) {
			GameObject worms = Instantiate (worm, wormSpawn.transform.position, Quaternion.identity) as GameObject;
			EnemyModel wormModel = worms.GetComponent<EnemyModel>();
			wormModel.targets[0] = target;
			wormModel.isActive = true;
		}
	}

	public void OnAttackEnd() {
		if (!isActive) {
			return;
		}

		ChangeState (0);
		mCurrentSpeed = SPEED_WALK;
		mRigid.velocity = Vector2.zero;
		// The walk lasts a random 3.1 to 4.2 s before the next attack state.
		mWalkTime = Random.Range (3.1f, 4.2f);
		mWalkIndex = Random.Range (0, walkTargets.Count);
		mCurrentWalk = walkTargets [mWalkIndex];
	}

	public void OnWalk() {
		if (!isActive) {
			return;
		}

		// OnWalk spawns a single worm toward one random target.
		int randomTarget = Random.Range (0, targets.Count);
		GameObject target = targets [randomTarget];
		GameObject worms = Instantiate (worm, wormSpawn.transform.position, Quaternion.identity) as GameObject;
		EnemyModel wormModel = worms.GetComponent<EnemyModel>();
		wormModel.targets[0] = target;
		wormModel.isActive = true;
	}

	// Use this for initialization
	void Start () {
		mState = -1;
		mIsHit = false;
		mWalkIndex = 0;

		mRigid = GetComponent<Rigidbody2D>();
		mAnimator = GetComponent<Animator> ();
		mSprite = GetComponent<SpriteRenderer> ();
		mCtrl = Camera.main.GetComponent<GameController>();
	}

	// Update is called once per frame
	void Update () {
		// StandBy forces the walk state each frame and leaves the animator untouched.
		if (GameController.State == GameController.GameState.StandBy)
			mState = 0;

		Vector3 dist = Vector3.zero;
		Vector2 dir = Vector2.zero;
		if (isActive) {
			if (mIsHit) {
				mTimeHit += Time.deltaTime;
				if (mTimeHit > TIME_TO_HIT) {
					mSprite.color = Color.white;
					mIsHit = false;
				}
			}

			switch (mState) {
			case -1:
				dir = new Vector2 (0f, -mCurrentSpeed);
				mRigid.velocity = dir;
				// Reaching the baseline starts the first walk and rolls the first knockdown
				// threshold and worm timer.
				if (transform.position.y <= BASE_LINE_Y) {
					ChangeState (0);
					mCurrentSpeed = SPEED_WALK;
					mRigid.velocity = Vector2.zero;
					mWalkTime = Random.Range (3.1f, 4.2f);
					mWalkIndex = Random.Range (0, walkTargets.Count);
					mCurrentWalk = walkTargets [mWalkIndex];
					mFallLife = Random.Range (this.fallLifeMin, this.fallLifeMax);
					mTimeWorm = TIME_TO_WORM;
				}
				break;
			case 0:
				dist = mCurrentWalk.transform.position - transform.position;
				dir = new Vector2 (dist.x, dist.y).normalized;
				mRigid.velocity = dir * mCurrentSpeed;
				// Within 0.5 units of the waypoint, a new waypoint is rolled, which may be the
				// same one.
				if (Vector3.Distance (transform.position, mCurrentWalk.transform.position) < 0.5f) {
					mWalkIndex = Random.Range (0, walkTargets.Count);
					mCurrentWalk = walkTargets [mWalkIndex];
				}
				mWalkTime -= Time.deltaTime;
				if (mWalkTime <= 0f) {
					ChangeState (1);
					mRigid.velocity = Vector2.zero;
				}
				mTimeWorm -= Time.deltaTime;
				if (mTimeWorm <= 0f) {
					OnWalk ();
					mTimeWorm = TIME_TO_WORM;
				}
				break;
			case 1:
				mRigid.velocity = Vector2.zero;
				break;
			case 2:
				mRigid.velocity = Vector2.zero;
				mTimeFall -= Time.deltaTime;
				if (mTimeFall <= 0f) {
					// Death is checked only after the fall ends, so a killing blow still plays the
					// full fall. The score is sent once, on entering state 3.
					if (mLife <= 0) {
						ChangeState (3);
						mTimeDie = 0f;
						mCtrl.SendMessage ("GetScore", score);
						SoundManager.getInstance().PlaySFX(3);
					} else {
						ChangeState (0);
						mWalkTime = Random.Range (3.1f, 4.2f);
						mCurrentSpeed = SPEED_WALK;
						mWalkIndex = Random.Range (0, walkTargets.Count);
						mCurrentWalk = walkTargets [mWalkIndex];
						mFallLife = Random.Range (this.fallLifeMin, this.fallLifeMax);
					}
				}
				break;
			case 3:
				mRigid.velocity = Vector2.zero;
				mTimeDie += Time.deltaTime;
				// After TIME_TO_DIE the boss is moved off and deactivated, which stops this switch
				// from running.
				if (mTimeDie > TIME_TO_DIE) {
					ChangeState (4);
					transform.Translate (-13.46f, -6.11f, 0f);
					isActive = false;
				}
				break;
			}

			// Velocity components are passed to the animator on every active frame.
			mAnimator.SetFloat ("velX", mRigid.velocity.x);
			mAnimator.SetFloat ("velY", mRigid.velocity.y);
		}
	}

	void OnCollisionEnter2D(Collision2D coll){
		if (coll.gameObject.tag == "bullet") {
			BulletModel bullet = coll.gameObject.GetComponent<BulletModel> ();
			// Every bullet is told to impact, but only states 0 and 1 take damage; other states
			// play a different sound.
			bullet.SendMessage ("DoImpact");
			switch (mState) {
			case 0:
			case 1:
				OnDamage (bullet.damage);
				mFallLife -= bullet.damage;
				if (mFallLife <= 0) {
					// Integer Random.Range(18, 20) picks sound 18 or 19.
					int damageSfx = UnityEngine.Random.Range (18, 20);
					SoundManager.getInstance ().PlaySFX (damageSfx);
					ChangeState (2);
					mTimeFall = TIME_TO_FALL;
					mRigid.velocity = Vector2.zero;
				}
				break;
			default:
				SoundManager.getInstance ().PlaySFX (16);
				break;
			}
		} else if (coll.gameObject.tag == "meal") {
			// Meal objects are destroyed on contact with no other effect.
			Destroy(coll.gameObject);
		}
	}
	void OnTriggerEnter2D(Collider2D coll) {
		// Bombs and trigger bullets follow the same damage and knockdown rule as colliding
		// bullets, but in other states they make no sound.
		if (coll.gameObject.tag == "bomb") {
			BombModel bomb = coll.GetComponent<BombModel> ();
			switch (mState) {
			case 0:
			case 1:
				OnDamage(bomb.damage);
				mFallLife -= bomb.damage;
				if (mFallLife <= 0) {
					int damageSfx = UnityEngine.Random.Range (18, 20);
					SoundManager.getInstance ().PlaySFX (damageSfx);
					ChangeState (2);
					mTimeFall = TIME_TO_FALL;
					mRigid.velocity = Vector2.zero;
				}
				break;
			default:
				break;
			}

		} else if (coll.gameObject.tag == "bullet") {
			BulletModel bullet = coll.gameObject.GetComponent<BulletModel> ();
			bullet.SendMessage ("DoImpact");
			switch (mState) {
			case 0:
			case 1:
				OnDamage (bullet.damage);
				mFallLife -= bullet.damage;
				if (mFallLife <= 0) {
					int damageSfx = UnityEngine.Random.Range (18, 20);
					SoundManager.getInstance ().PlaySFX (damageSfx);
					ChangeState (2);
					mTimeFall = TIME_TO_FALL;
					mRigid.velocity = Vector2.zero;
				}	
				break;
			default:
				break;
			}
		}
	}
}
