/*
 * Drives one enemy in a 2D scene: it moves it, takes damage from bullets and bombs, damages its
 * target, and removes itself after dying. Start picks a random target from targets and a random
 * walk direction. Update then either random-walks it (active during the intro stage) or steers it
 * straight at the target, slowed after a hit and left to knockback after a bomb. Collisions and
 * triggers feed OnDamage, which starts a timed death ending in Destroy and a chance of an item
 * drop. Animation events call OnAnimeAttack to hurt a meal or the wall, and EatMealCompleted
 * clears the target so Update picks another.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyModel : MonoBehaviour 
{
	// The bosses' raw state numbers: walk, attack or wait, fall, rest.
	public enum State { LIVE, SPECIAL, FALL, REST }

	/// <summary>
	/// Gates both the intro random walk and target chasing; OnDamage clears it on death, while the
	/// hit flash and death timers keep running.
	/// </summary>
	public bool isActive = false;
	/// <summary>
	/// Only when true does touching a meal trigger make that meal the target and register this
	/// enemy as an eater.
	/// </summary>
	public bool isHungry = false;
    public bool isPlayDieSound = false;
	public float walkVelocity;
    /// <summary>
    /// Used in place of walkVelocity while mIsStop is set after a bullet hit.
    /// </summary>
    public float hitVelocity = 0f;

	/// <summary>
	/// Start and Update index this randomly, so an empty list throws an out-of-range exception.
	/// </summary>
	public List<GameObject> targets;

	public int life;
	public int damage;
	public int score;
	/// <summary>
	/// Compared against a uniform 0 to 1 roll at death, so 0.25 drops an item about one time in
	/// four.
	/// </summary>
	public float itemDropRate;

	public List<GameObject> items;

	private GameController 		mCtrl;
	private SpriteRenderer 		mSprite;
	private Animator 			mAnimator;
	private Rigidbody2D 		mRigid;
	private CircleCollider2D 	mCollider;
	private GameObject 			mTarget;

    private bool				mIsHit = false;
    private bool                mIsStop = false;
	private bool				mIsDie = false;
    private bool                mIsBomb = false;
    private float               mTimeHit = 0f;
    private float               mTimeStop = 0f;
    private float               mTimeDie = 0f;
    private float               mTimeBomb = 0f;
    private float               mTimeWalk = 0f;
    /// <summary>
    /// Each flag above has a matching timer that is reset to 0 when the flag is set, grows by
    /// Time.deltaTime in Update, and clears the flag once it passes its limit in seconds.
    /// </summary>
    private static float        TIME_TO_HIT = 0.05f;
    private static float        TIME_TO_STOP = 0.18f;
    private static float        TIME_TO_DIE = 1.5f;
    private static float        TIME_TO_BOMB = 0.2f;
    private static float        TIME_TO_CHANGE_DIR = 1f;
	
    /// <summary>
    /// While true, Update returns right after the hit flash, so there is no steering and no death
    /// countdown; OnDamage clears it on death so dying is never blocked.
    /// </summary>
    private bool                mIsSpAttack = false;

    public void startSpecialAttack() {
        mIsSpAttack = true;
    }

    public void stopSpecialAttack() {
        mIsSpAttack = false;
    }

    public GameObject getTarget() {
        return  mTarget;
    }

    // random walk
    private Vector2             mVelWalk;
    /// <summary>
    /// One axis and one sign are chosen, giving four directions at speed 0.5. For example, walkX -1
    /// with an axis roll of 0 zeroes walkY, giving (-0.5, 0).
    /// </summary>
    private void ChangeWalk() {
        float walkX = Random.Range(0, 2) == 0 ? 1f : -1f;
        float walkY = Random.Range(0, 2) == 0 ? 1f : -1f;
        if (Random.Range(0, 2) == 0) {
            walkY = 0.0f;
        }
        else {
            walkX = 0.0f;
        }

        this.mVelWalk.x = walkX;
        this.mVelWalk.y = walkY;
        this.mVelWalk *= 0.5f;
    }

	void Start()
	{
		mRigid 		= GetComponent<Rigidbody2D>();
		mSprite 	= GetComponent<SpriteRenderer>();
		mAnimator 	= GetComponent<Animator>();
		mCollider 	= GetComponent<CircleCollider2D>();

		// The main camera must carry a GameController, which receives the score and wall damage
		// messages.
		mCtrl = Camera.main.GetComponent<GameController>();

		this.mIsHit = false;
		this.mIsDie = false;
        this.mIsBomb = false;
        this.mIsSpAttack = false;

        this.mTimeWalk = 0.0f;
        this.mVelWalk = new Vector2();

        ChangeWalk();

		// target
		int index = Random.Range(0, targets.Count);
        mTarget = targets[index];
    }

    // Update is called once per frame
    void Update()
    {
		// State IF stage update  ...
        if (this.isActive && GameController.State == GameController.GameState.IFSTAGE) {
            this.mTimeWalk += Time.deltaTime;
            // A new random direction is picked once per second.
            if (this.mTimeWalk > TIME_TO_CHANGE_DIR) {
                this.mTimeWalk = 0.0f;
                this.ChangeWalk();
            }

            this.mRigid.velocity = this.mVelWalk;


			// play anime ... walk
			mAnimator.SetFloat("velX", mRigid.velocity.x);
			mAnimator.SetFloat("velY", mRigid.velocity.y);
            return;
        }

        // Hit
        if (this.mIsHit)
        {
            this.mTimeHit += Time.deltaTime;
            if (this.mTimeHit > TIME_TO_HIT)
            {
                // Undoes the red tint set in OnDamage after 0.05 s.
                this.mSprite.color = Color.white;
                this.mIsHit = false;
            }
        }

		// Placed after the hit check so the flash still ends during a special attack.
		if (this.mIsSpAttack) {
			return;
		}

        // Stop after hit
        if (this.isActive) 
        {
            // During knockback the velocity is left alone, so the force added in OnTriggerEnter2D
            // can push the enemy.
            if (this.mIsBomb)
            {
                this.mTimeBomb += Time.deltaTime;
                if (this.mTimeBomb > TIME_TO_BOMB)
                {
                    this.mIsBomb = false;
                }
            }
            else
            {
                float vel = this.walkVelocity;
                if (this.mIsStop) 
                {
                    vel = this.hitVelocity;
                    this.mTimeStop += Time.deltaTime;
                    if (this.mTimeStop > TIME_TO_STOP)
                    {
                        this.mIsStop = false;
                    }
                }

                // The target is nulled by EatMealCompleted, so a new one is drawn here.
                if (mTarget == null) {
                    var index = Random.Range(0, targets.Count);
                    mTarget = targets[index];
                }   

                // Normalize direction
                Vector3 targetStep = this.mTarget.transform.position - this.transform.position;
                // Normalizing makes the speed equal vel at any distance; a step of (3, 4) gives
                // (0.6, 0.8) times vel.
                Vector2 targetDir = new Vector2(targetStep.x, targetStep.y).normalized;
                this.mRigid.velocity = targetDir * vel;


                // play anime ... walk
                mAnimator.SetFloat("velX", targetDir.x);
                mAnimator.SetFloat("velY", targetDir.y);
            }
        }

		// Die
		if (this.mIsDie) 
		{
			// Holds the body still while the death animation plays for 1.5 s.
			mRigid.velocity = Vector2.zero;

			this.mTimeDie += Time.deltaTime;
			if (this.mTimeDie > TIME_TO_DIE)
			{
				this.mIsDie = false;

				// The position is read before Destroy; Destroy takes effect at the end of the
				// frame, so the drop code below still runs.
				Vector3 pos = this.transform.position;

				// die
				Destroy(this.gameObject);

				// drop item ...
				float rate = Random.Range(0f, 1.0f);
				if (rate < this.itemDropRate) {
					int index = Random.Range(0, items.Count);
					GameObject dropItem = Instantiate(items[index], pos, Quaternion.identity) as GameObject;
					dropItem.GetComponent<DropItemModel>().isActive = true;
				}
			}
		}
    }

	public void EatMealCompleted(MealModel modelMeal) {

		// Another meal's completion leaves this enemy's target unchanged.
		if (modelMeal.gameObject == mTarget) {
            mTarget = null;
		}
	}

    public void OnDamage(int damage)
    {
		// Animation
		this.mIsHit = true;
        this.mTimeHit = 0f;
		// add red
		this.mSprite.color = GameController.COLOR_ENEMY_DAMAGE;

		// damage
		this.life -= damage;
		// Life is clamped at 0, and a dying enemy is not killed again by a later hit, even one in
		// the same physics step, before the collider is turned off below.
		if (life <= 0 && !mIsDie)
		{
            life = 0;
			// Reached only on the first drop to zero, so score, trigger and sound happen once per
			// death.
			mAnimator.SetTrigger("isDie");

			// score
			mCtrl.SendMessage("GetScore", score);

			// active
			isActive = false;

			// die
			this.mIsDie = true;
            this.mTimeDie = 0f;
			// collider
			this.mCollider.enabled = false;

            // special attack
            stopSpecialAttack();

            if (isPlayDieSound) {
                // The integer Random.Range excludes its upper bound, so indices 18 to 21 are
                // possible.
                var ranIndex = Random.Range(18, 22);
                SoundManager.getInstance().PlaySFX(ranIndex, SoundManager.VOLUME_2);
            }
		}
    }

    public void OnAnimeAttack()
    {
		// Attack animation events during the intro stage, or after another enemy has just finished
		// this enemy's meal, do no damage.
		if(GameController.State == GameController.GameState.IFSTAGE || mTarget == null)
			return;

		// Any target not tagged meal is treated as a wall and damages it through the controller.
		if (mTarget.tag == "meal") {
			var modelMeal  = mTarget.GetComponent<MealModel>();
			modelMeal.SendMessage("EatMeal", damage);
		} else {
			mCtrl.SendMessage("OnWallDamage", damage);
		}
    }

	void OnCollisionEnter2D(Collision2D coll) {

        // mIsHit is set by OnDamage, so this path needs only the stop timer.
        if (coll.gameObject.tag == "bullet") 
        {
            BulletModel modelBullet = coll.gameObject.GetComponent<BulletModel>();

            // stop after hit
            this.mIsStop = true;
            this.mTimeStop = 0f;

            // bullet
            OnDamage(modelBullet.damage);
            modelBullet.SendMessage("DoImpact");
        }
		else if(coll.gameObject.tag == "wall")
		{
			mAnimator.SetBool("isAttack", true);
		}
		else if(coll.gameObject.tag == "meal")
		{
			mAnimator.SetBool("isAttack", true);
		}
	}

    void OnTriggerEnter2D(Collider2D coll) {
        // Bomb
        if (coll.gameObject.tag == "bomb")
        {
            this.mIsBomb = true;
            this.mTimeBomb = 0f;

            BombModel modelBomb = coll.GetComponent<BombModel>();

            var fromBomb = this.gameObject.transform.position - coll.transform.position;
            // Pushes away from the bomb centre, scaled by mass so every enemy gets the same
            // acceleration.
            var force = new Vector2(fromBomb.x, fromBomb.y).normalized * modelBomb.bombForce * mRigid.mass;
            this.mRigid.AddForce(force);

            OnDamage(modelBomb.damage);
        }
        // Bullet
        else if (coll.gameObject.tag == "bullet")
        {
            BulletModel modelBullet = coll.gameObject.GetComponent<BulletModel>();
            if (modelBullet != null)
            {
                // hit
                this.mIsHit = true;
                this.mTimeHit = 0f;

                // stop after hit
                this.mIsStop = true;
                this.mTimeStop = 0f;

                // bullet   
                OnDamage(modelBullet.damage);

                modelBullet.SendMessage("DoImpact");
            }
        }

		// eat
		else if (coll.gameObject.tag == "meal" && isHungry) {
			// Overrides the chosen target so the enemy attacks the meal it touched.
			mTarget = coll.gameObject;
			coll.GetComponent<MealModel>().AddEater(this);
		}
    }

    void OnBecameInvisible()
    {
        // Leaving every camera's view destroys the enemy, which also runs OnDestroy.
        Destroy(this.gameObject);
    }

	void OnDestroy()
	{
		// Runs on every removal, whether after death or after going off screen.
		GameController.ActiveEnemy--;
	}
}
