/*
 * Runs the third boss, a charger, as a state machine held in mState. It descends to a baseline
 * (-1), walks around its walk targets in list order (0), waits 2.5 seconds (1), then charges a
 * randomly picked target (2) until a handler ends the charge. A wall hit, a nuke, or fall-life
 * spent in the SPECIAL or REST states sends it into a knockback (4) that drifts back toward the
 * baseline. When the knockback ends it either dies (5) and reports its score, or walks again.
 * Start must run before Go, which uses the Animator cached there.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss3Model : MonoBehaviour {

    private const float BASE_LINE_Y = 3.5f;
    private const float SPEED_START = 0.8f;
    private const float SPEED_WALK = 2f;
    /// <summary>
    /// Charge speed in state 2, twice SPEED_WALK.
    /// </summary>
    private const float SPEED_ATTACK = 4;

    private static float TIME_TO_HIT = 0.05f;
    private static float TIME_TO_FALL = 1.25f;
    private static float TIME_TO_DIE = 1.5f;

    public bool isActive;
    public int life;
    public int score;
    /// <summary>
    /// Damage the boss can take in the SPECIAL or REST states before a knockback; copied into
    /// mFallLife each time a walk ends.
    /// </summary>
    public int fallLife;
    /// <summary>
    /// Amount passed to the GameController's OnWallDamage when the boss hits a wall.
    /// </summary>
    public int damage;
    public GameObject spawn;
    /// <summary>
    /// targets are the charge destinations for state 2; walkTargets are visited during state 0.
    /// </summary>
    public List<GameObject> targets;
    public List<GameObject> walkTargets;

    /// <summary>
    /// Meanings in Update: -1 descend, 0 walk, 1 wait, 2 charge, 3 stagger, 4 knockback, 5 dying, 6
    /// done; other values do nothing there.
    /// </summary>
    private int mState;
    private int mLife;
    private int mFallLife;
    private int mWalkIndex;
    private float mCurrentSpeed;
    private float mWalkTime;
    private float mWaitTime;
    private float mTimeHit;
    private float mTimeFall;
    private float mTimeDie;
    /// <summary>
    /// Destination of the knockback drift: the boss's x at the baseline height.
    /// </summary>
    private Vector3 mBackTrackPosition;
    private bool mIsHit;
    private GameObject mCurrentTarget;
    private GameObject mCurrentWalk;
    private GameController mCtrl;
    private Rigidbody2D mRigid;
    private Animator mAnimator;
    private SpriteRenderer mSprite;

    /// <summary>
    /// Activates the boss at the spawn point in the descending state with full life.
    /// </summary>
    public void Go()
    {
        isActive = true;

        mAnimator.Play("boss3_walk");
        mState = -1;
        mLife = life;
        transform.position = spawn.transform.position;

        mCurrentSpeed = SPEED_START;
    }

    /// <summary>
    /// Returns to state 0, shifts by the fixed offset relative to the current position, and
    /// deactivates.
    /// </summary>
    public void Reset()
    {
        ChangeState(0);
        transform.Translate(-13.46f, -4.6f, 0); //base SpawnPosition
        isActive = false;
    }

    private void ChangeState(int newState)
    {
        mState = newState;
        mAnimator.SetInteger("state", newState);
    }

    // Use this for initialization
    void Start () {
        mState = -1;
        mIsHit = false;
        mWalkIndex = 0;

        mRigid = this.GetComponent<Rigidbody2D>();
        mAnimator = this.GetComponent<Animator>();
        mSprite = GetComponent<SpriteRenderer>();
        mCtrl = Camera.main.GetComponent<GameController>();
    }
	
	// Update is called once per frame
	void Update () {
        // While paused the boss holds still in its state, and goes on from there on resume.
        if (GameController.State == GameController.GameState.PAUSE)
        {
            mRigid.velocity = Vector2.zero;
            return;
        }

        var t_distance = Vector3.zero;
        var t_velocity = Vector2.zero;

        // Because the pause check runs before this line, a paused boss is stopped even when
        // inactive.
        if (isActive == false) return;

        if(mIsHit)
        {
            mTimeHit += Time.deltaTime;

            if(mTimeHit > TIME_TO_HIT)
            {
                mSprite.color = Color.white;
                mIsHit = false;
            }
        }

        switch (mState)
        {
            case -1:
                t_velocity = new Vector2(0, -mCurrentSpeed);
                mRigid.velocity = t_velocity;

                if (transform.position.y <= BASE_LINE_Y)
                {
                    ChangeState(0);
                    mCurrentSpeed = SPEED_WALK;

                    mRigid.velocity = Vector2.zero;

                    mWalkTime = Random.Range(3.1f, 4.2f);
                    mWalkIndex = Random.Range(0, walkTargets.Count);
                    mCurrentWalk = walkTargets[mWalkIndex];
                }
                break;

            case 0:
                t_distance = mCurrentWalk.transform.position - transform.position;
                t_velocity = new Vector2(t_distance.x, t_distance.y).normalized;

                mRigid.velocity = t_velocity * mCurrentSpeed;

                if (Vector3.Distance(transform.position, 
                    mCurrentWalk.transform.position) < 0.5f)
                {
                    // On arrival the boss steps to the next walk target in list order and wraps,
                    // so with three targets a walk that starts at a random index 1 visits 1, 2, 0,
                    // 1.
                    mWalkIndex++;
                    if(mWalkIndex == walkTargets.Count)
                    {
                        mWalkIndex = 0;
                    }
                    mCurrentWalk = walkTargets[mWalkIndex];
                }

                mWalkTime -= Time.deltaTime;

                if(mWalkTime <= 0)
                {
                    ChangeState(1);
                    // The fall-life is refilled as the wait begins, so damage from earlier cycles
                    // never carries over.
                    mWaitTime = 2.5f;
                    mRigid.velocity = Vector2.zero;

                    mFallLife = fallLife;
                }
                break;

            case 1:
                mRigid.velocity = Vector2.zero;
                mWaitTime -= Time.deltaTime;

                if (mWaitTime <= 0)
                {
                    ChangeState(2);
                    // The charge target is drawn at random from targets, which must not be empty.
                    mCurrentTarget = targets[Random.Range(0, targets.Count)];
                    mCurrentSpeed = SPEED_ATTACK;

                    SoundManager.getInstance().PlaySFX(1);
                }
                break;

            // State 2 has no exit of its own: the boss homes on the target every frame until a
            // collision or OnNuke switches it to state 4.
            case 2:
                t_distance = mCurrentTarget.transform.position - transform.position;
                t_velocity = new Vector2(t_distance.x, t_distance.y).normalized;

                mRigid.velocity = t_velocity * mCurrentSpeed;
                break;

            // State 3 is a stationary stagger: after TIME_TO_FALL the boss goes to dying if its
            // life is spent, otherwise back to walking.
            case 3:
                mRigid.velocity = Vector2.zero;
                mTimeFall -= Time.deltaTime;

                if (mTimeFall <= 0)
                {
                    if (mLife <= 0)
                    {
                        ChangeState(5);
                        mTimeDie = 0;
                    }
                    else
                    {
                        ChangeState(0);

                        mWalkTime = Random.Range(3.1f, 4.2f);

                        mCurrentSpeed = SPEED_WALK;
                        mWalkIndex = Random.Range(0, walkTargets.Count);
                        mCurrentWalk = walkTargets[mWalkIndex];
                    }
                }
                break;

            case 4:
                // Lerp with Time.deltaTime as the factor covers that fraction of the remaining gap
                // each frame, about 1.7 percent at 60 fps, so the drift slows as it nears the
                // baseline.
                transform.position = Vector3.Lerp(transform.position, mBackTrackPosition, Time.deltaTime);     

                mTimeFall -= Time.deltaTime;

                // The easing only approaches BASE_LINE_Y, so the return to walking waits for y of
                // at least 3.42. Until then the state stays 4 with the timer already spent, and
                // both checks repeat every frame.
                if (mTimeFall <= 0)
                {
                    if (mLife <= 0)
                    {
                        ChangeState(5);
                        mTimeDie = 0;

                        // Score and the death sound are sent on this path.
                        mCtrl.SendMessage("GetScore", score);
                        SoundManager.getInstance().PlaySFX(3);
                    }
                    else if(transform.position.y >= 3.42f)
                    {
                        ChangeState(0);

                        mWalkTime = Random.Range(3.1f, 4.2f);

                        mCurrentSpeed = SPEED_WALK;
                        mWalkIndex = Random.Range(0, walkTargets.Count);
                        mCurrentWalk = walkTargets[mWalkIndex];
                    }
                }
                break;

            case 5:
                mRigid.velocity = Vector2.zero;

                mTimeDie += Time.deltaTime;

                // After 1.5 s the boss moves by the fixed offset, enters state 6, which does
                // nothing, and stops updating.
                if (mTimeDie > TIME_TO_DIE)
                {
                    ChangeState(6);
                    transform.Translate(-13.46f, -4.6f, 0); //base SpawnPosition
                    isActive = false;
                }
                break;

            default:
                break;
        }

        //Set velocity
        mAnimator.SetFloat("velX", mRigid.velocity.x);
        mAnimator.SetFloat("velY", mRigid.velocity.y);

    }

    /// <summary>
    /// Life may go below zero; death is decided only when a stagger or knockback timer expires.
    /// </summary>
    public void OnDamage(int damage)
    {
        mLife -= damage;
        mIsHit = true;
        mTimeHit = 0;
        mSprite.color = GameController.COLOR_ENEMY_DAMAGE;
    }

    public void OnNuke(int damage)
    {
        // Damage applies even while inactive. The knockback only happens when the boss is neither
        // walking nor dying.
        OnDamage(damage);

        if(mState != 0 && mState != 5)
        { 
            ChangeState(4);

            mTimeFall = TIME_TO_FALL;
            // The knockback starts from the current position and drifts back to the baseline at
            // the same x.
            mBackTrackPosition = new Vector3(transform.position.x, BASE_LINE_Y, transform.position.z);
            mRigid.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// A wall contact always causes a knockback and the wall-damage message, in any state and even
    /// during a knockback. Bullets get DoImpact first: LIVE takes damage only, SPECIAL and REST
    /// also lose fall-life, and any other state plays a sound and takes no damage.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "wall")
        {
            GameController.ShakeCamera(1f);
            mCtrl.SendMessage("OnWallDamage", damage);
            SoundManager.getInstance().PlaySFX(2, 1f);

            ChangeState(4);
            mTimeFall = TIME_TO_FALL;
            mBackTrackPosition = new Vector3(transform.position.x, BASE_LINE_Y, transform.position.z);
            mRigid.velocity = Vector2.zero;
        }
        else if(coll.gameObject.tag == "bullet")
        {
            var t_bulletModel = coll.gameObject.GetComponent<BulletModel>();

            coll.gameObject.SendMessage("DoImpact");

            switch (mState)
            {
                case (int)EnemyModel.State.LIVE:
                    OnDamage(t_bulletModel.damage);
                    break;
                case (int)EnemyModel.State.SPECIAL:
                case (int)EnemyModel.State.REST:
                    OnDamage(t_bulletModel.damage);

                    mFallLife -= t_bulletModel.damage;
                    if (mFallLife <= 0)
                    {
                        ChangeState(4);
                        mTimeFall = TIME_TO_FALL;
                        mBackTrackPosition = new Vector3(transform.position.x, BASE_LINE_Y, transform.position.z);
                        mRigid.velocity = Vector2.zero;
                        SoundManager.getInstance().PlaySFX(18);
                    }
                    break;

                default:
                    SoundManager.getInstance().PlaySFX(16);
                    break;
            }
        }
        else if(coll.gameObject.tag == "meal")
        {
            Destroy(coll.gameObject);
        }
    }

    /// <summary>
    /// Triggers follow the same per-state rules, without the sound on ignored hits. A trigger
    /// bullet without a BulletModel is skipped before DoImpact, and bombs are not sent DoImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.tag == "bomb")
        {
            var t_bombModel = coll.GetComponent<BombModel>();

            switch (mState)
            {
                case (int)EnemyModel.State.LIVE:
                    OnDamage(t_bombModel.damage);
                    break;
                case (int)EnemyModel.State.SPECIAL:
                case (int)EnemyModel.State.REST:
                    OnDamage(t_bombModel.damage);

                    mFallLife -= t_bombModel.damage;
                    if (mFallLife <= 0)
                    {
                        ChangeState(4);
                        mTimeFall = TIME_TO_FALL;
                        mBackTrackPosition = new Vector3(transform.position.x, BASE_LINE_Y, transform.position.z);
                        mRigid.velocity = Vector2.zero;
                        SoundManager.getInstance().PlaySFX(18);
                    }
                    break;

                default:
                    //Deflect  
                    break;
            }
        }
        else if(coll.gameObject.tag == "bullet")
        {
            var t_bulletModel = coll.gameObject.GetComponent<BulletModel>();
            if(t_bulletModel == null)
            {
                return;
            }

            coll.gameObject.SendMessage("DoImpact");

            switch (mState)
            {
                case (int)EnemyModel.State.LIVE:                    
                    OnDamage(t_bulletModel.damage);
                    break;

                case (int)EnemyModel.State.SPECIAL:
                case (int)EnemyModel.State.REST:
                    OnDamage(t_bulletModel.damage);

                    mFallLife -= t_bulletModel.damage;
                    if (mFallLife <= 0)
                    {
                        ChangeState(4);
                        mTimeFall = TIME_TO_FALL;
                        mBackTrackPosition = new Vector3(transform.position.x, BASE_LINE_Y, transform.position.z);
                        mRigid.velocity = Vector2.zero;
                        SoundManager.getInstance().PlaySFX(18);
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
