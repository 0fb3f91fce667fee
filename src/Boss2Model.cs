/*
 * Runs the second boss as a state machine held in mState. It descends from the spawn point to a
 * baseline (-1), then wanders between random walk targets (0). It stands still (1) until
 * OnAttackEnd fires a bullet and sends it walking again. It staggers when its fall-life runs out
 * (2), plays its death (3), and then shifts by a fixed offset and deactivates (4). Update advances
 * the states and mirrors them to the Animator through ChangeState, while the collision handlers,
 * the trigger handlers and OnNuke apply damage and force the stagger. Start must run before Go,
 * because Go uses the Animator cached there.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss2Model : MonoBehaviour
{
    /// <summary>
    /// Y coordinate at which the descent in state -1 ends and walking begins.
    /// </summary>
    private const float BASE_LINE_Y = 3.5f;
    /// <summary>
    /// SPEED_START is used only for the descent, SPEED_WALK for walking; both are in units per
    /// second.
    /// </summary>
    private const float SPEED_START = 0.8f;
    private const float SPEED_WALK = 2.2f;

    public bool isActive;
    public int life;
    public int score;
    /// <summary>
    /// Bounds for the random fall-life, the damage the boss absorbs before it staggers. The upper
    /// bound is exclusive because the int overload of Random.Range is used, so 5 and 8 give 5, 6 or
    /// 7.
    /// </summary>
    public int fallLifeMin;
    public int fallLifeMax;
    public GameObject spawn;
    public GameObject bullet;
    public Transform bulletSpawn;
    public List<GameObject> walkTargets;
    /// <summary>
    /// Objects rotated around the boss by MinionMove; their positions are set directly each frame.
    /// </summary>
    public List<GameObject> minions;

    /// <summary>
    /// Meanings in Update: -1 descend, 0 walk, 1 stand still, 2 stagger, 3 dying, 4 done; any other
    /// value does nothing there.
    /// </summary>
    private int mState;
    private int mLife;
    /// <summary>
    /// Damage still needed to stagger; rerolled when walking starts after the descent or after a
    /// stagger, but not after an attack.
    /// </summary>
    private int mFallLife;
    private int mWalkIndex;
    private float mCurrentSpeed;
    private float mWalkTime;
    private float mTimeHit;
    private float mTimeFall;
    private float mTimeDie;
    private bool mIsHit;
    private GameObject mCurrentWalk;
    private Rigidbody2D mRigid;
    private Animator mAnimator;
    private SpriteRenderer mSprite;
    private GameController mCtrl;

    /// <summary>
    /// Durations in seconds for the damage tint, the stagger, and the death phase before
    /// deactivation.
    /// </summary>
    private static float TIME_TO_HIT = 0.05f;
    private static float TIME_TO_FALL = 1.25f;
    private static float TIME_TO_DIE = 1.5f;

    /// <summary>
    /// Keeps the animator's integer "state" parameter equal to mState; assigning mState directly
    /// leaves the animation unchanged.
    /// </summary>
    private void ChangeState(int newState)
    {
        mState = newState;
        mAnimator.SetInteger("state", newState);
    }

    /// <summary>
    /// Offsets the point from the pivot, rotates that offset, and adds the pivot back: point
    /// (1,0,0) around pivot (0,0,0) with 90 degrees about Z gives (0,1,0).
    /// </summary>
    private Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        return angle * (point - pivot) + pivot;
    }

    /// <summary>
    /// Turns every minion about the boss position by 150 degrees per second around both the Y and Z
    /// axes, so each step scales with frame time: at 60 fps each call turns 2.5 degrees on each
    /// axis.
    /// </summary>
    private void MinionMove()
    {
        foreach (var enemy in minions)
        {
            enemy.transform.position = RotatePointAroundPivot(enemy.transform.position, transform.position, Quaternion.Euler(0, 150f * Time.deltaTime, 150 * Time.deltaTime));
        }
    }

    /// <summary>
    /// Activates the boss at the spawn point in the descending state with full life, starting the
    /// walk animation directly.
    /// </summary>
    public void Go()
    {
        isActive = true;

        mAnimator.Play("boss_walk");
        mState = -1;
        mLife = life;
        transform.position = spawn.transform.position;

        mCurrentSpeed = SPEED_START;
    }

    /// <summary>
    /// Sets the LIVE state value, shifts the boss by the same fixed offset used at the end of the
    /// death phase, relative to wherever it is now, and deactivates it.
    /// </summary>
    public void Reset()
    {
        ChangeState((int)EnemyModel.State.LIVE);
        transform.Translate(-13.46f, -6.11f, 0); //base SpawnPosition
        isActive = false;
    }

    /// <summary>
    /// Life may drop below zero, since death is checked only when a stagger ends in state 2; a boss
    /// without life keeps acting until its fall-life is spent too. Update clears the tint after
    /// TIME_TO_HIT.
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
        // Inactive and dying bosses ignore nukes. Otherwise a nuke forces a stagger from any state.
        if (isActive == false || mState == 3) return;
        // A nuke lowers life but not mFallLife, and it restarts the stagger with a full timer even
        // if one is already running.
        OnDamage(damage);

        ChangeState((int)EnemyModel.State.FALL);
        mTimeFall = TIME_TO_FALL;
        mRigid.velocity = Vector2.zero;
    }

    /// <summary>
    /// Fires one BossBullet from bulletSpawn and returns to walking with a new 4.1 to 6.2 second
    /// walk timer and a random walk target. It does nothing while inactive and does not check the
    /// current state.
    /// </summary>
    public void OnAttackEnd()
    {
        if (isActive == false) return;
        var t_bullet = Instantiate(bullet, bulletSpawn.position, Quaternion.identity) as GameObject;
        // The bullet moves only once isActive is set; see BossBullet.Update.
        t_bullet.GetComponent<BossBullet>().isActive = true;

        ChangeState(0);
        mCurrentSpeed = SPEED_WALK;
        mRigid.velocity = Vector2.zero;

        mWalkTime = Random.Range(4.1f, 6.2f);
        mWalkIndex = Random.Range(0, walkTargets.Count);
        mCurrentWalk = walkTargets[mWalkIndex];
    }
    // Use this for initialization
    void Start()
    {
        // Start prepares the descending state, and Go sets it again when the boss is launched.
        mState = -1;
        mIsHit = false;
        mWalkIndex = 0;

        mRigid = this.GetComponent<Rigidbody2D>();
        mAnimator = this.GetComponent<Animator>();
        mSprite = GetComponent<SpriteRenderer>();
        // The GameController on the main camera receives the score message when the boss dies.
        mCtrl = Camera.main.GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        // While paused the boss holds still in its state, and goes on from there on resume.
        if (GameController.State == GameController.GameState.PAUSE)
        {
            mRigid.velocity = Vector2.zero;
            return;
        }

        var t_distance = Vector3.zero;
        var t_velocity = Vector2.zero;

        // The pause check comes first, so a paused boss is stopped even when inactive; past this
        // line nothing runs for an inactive boss.
        if (isActive == false) return;

        if (mIsHit)
        {
            mTimeHit += Time.deltaTime;

            // With TIME_TO_HIT at 0.05 s, at 60 fps the tint is cleared on about the third or
            // fourth frame after the hit.
            if (mTimeHit > TIME_TO_HIT)
            {
                mSprite.color = Color.white;
                mIsHit = false;
            }
        }

        switch (mState)
        {
            case -1:
                // State -1 moves straight down at SPEED_START until the boss reaches BASE_LINE_Y.
                t_velocity = new Vector2(0, -mCurrentSpeed);
                mRigid.velocity = t_velocity;

                if (transform.position.y <= BASE_LINE_Y)
                {
                    ChangeState(0);
                    mCurrentSpeed = SPEED_WALK;

                    mRigid.velocity = Vector2.zero;

                    mWalkTime = Random.Range(4.1f, 6.2f);
                    // walkTargets needs at least one entry: with an empty list Random.Range
                    // returns 0, and reading index 0 throws.
                    mWalkIndex = Random.Range(0, walkTargets.Count);
                    mCurrentWalk = walkTargets[mWalkIndex];

                    // The first stagger therefore needs between fallLifeMin and fallLifeMax minus
                    // one damage.
                    mFallLife = Random.Range(fallLifeMin, fallLifeMax);
                }
                MinionMove();
                break;

            case 0:
                // State 0 heads in a straight line toward the current walk target; normalising the
                // direction keeps the speed at mCurrentSpeed whatever the distance.
                t_distance = mCurrentWalk.transform.position - transform.position;
                t_velocity = new Vector2(t_distance.x, t_distance.y).normalized;

                mRigid.velocity = t_velocity * mCurrentSpeed;

                if (Vector3.Distance(transform.position,
                    mCurrentWalk.transform.position) < 0.5f)
                {

                    // Within 0.5 units a new target is drawn at random, which may be the same one
                    // again.
                    mWalkIndex = Random.Range(0, walkTargets.Count);
                    mCurrentWalk = walkTargets[mWalkIndex];
                }

                mWalkTime -= Time.deltaTime;

                // When the walk timer expires the boss stops in state 1. It leaves that state only
                // through OnAttackEnd, a nuke, or a stagger from damage.
                if (mWalkTime <= 0)
                {
                    ChangeState(1);

                    SoundManager.getInstance().PlaySFX(25);

                    mRigid.velocity = Vector2.zero;
                }

                MinionMove();
                break;

            // State 1 only holds the boss still; no timer runs here.
            case 1:
                mRigid.velocity = Vector2.zero;
                break;

            case 2:
                mRigid.velocity = Vector2.zero;
                mTimeFall -= Time.deltaTime;

                // After the 1.25 s stagger, life decides the outcome. At or below zero the boss
                // dies and reports its score; otherwise it walks again with a shorter 3.1 to 4.2
                // second timer and a fresh fall-life.
                if (mTimeFall <= 0)
                {
                    if (mLife <= 0)
                    {
                        ChangeState(3);
                        mTimeDie = 0;

                        // SendMessage invokes GetScore by name on the components of the
                        // controller's GameObject.
                        mCtrl.SendMessage("GetScore", score);
                        SoundManager.getInstance().PlaySFX(3);
                    }
                    else
                    {
                        ChangeState(0);

                        mWalkTime = Random.Range(3.1f, 4.2f);

                        mCurrentSpeed = SPEED_WALK;
                        mWalkIndex = Random.Range(0, walkTargets.Count);
                        mCurrentWalk = walkTargets[mWalkIndex];
                        mFallLife = Random.Range(fallLifeMin, fallLifeMax);
                    }
                }

                MinionMove();
                break;

            // State 3 counts up to TIME_TO_DIE; the boss then moves by the fixed offset into state
            // 4, which Update ignores, and stops updating.
            case 3:
                mRigid.velocity = Vector2.zero;

                mTimeDie += Time.deltaTime;

                if (mTimeDie > TIME_TO_DIE)
                {
                    ChangeState(4);
                    transform.Translate(-13.46f, -6.11f, 0); //base SpawnPosition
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
    /// The bullet always receives DoImpact. Only the LIVE and SPECIAL states take damage and lose
    /// fall-life; in any other state a sound plays and no damage is taken. Meal objects that
    /// collide are destroyed.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "bullet")
        {
            var t_bulletModel = coll.gameObject.GetComponent<BulletModel>();

            coll.gameObject.SendMessage("DoImpact");

            switch (mState)
            {
                case (int)EnemyModel.State.LIVE:
                case (int)EnemyModel.State.SPECIAL:
                    OnDamage(t_bulletModel.damage);
                    mFallLife -= t_bulletModel.damage;

                    if (mFallLife <= 0)
                    {
                        // The int overload excludes the upper bound, so this picks sound 18 or 19.
                        var t_rand = Random.Range(18, 20);
                        SoundManager.getInstance().PlaySFX(t_rand);

                        ChangeState((int)EnemyModel.State.FALL);
                        mTimeFall = TIME_TO_FALL;
                        mRigid.velocity = Vector2.zero;
                    }
                    break;
                default:
                    SoundManager.getInstance().PlaySFX(16);
                    break;
            }
        }
        else if (coll.gameObject.tag == "meal")
        {
            Destroy(coll.gameObject);
        }
    }

    /// <summary>
    /// Bombs and trigger bullets follow the same LIVE-or-SPECIAL rule as solid bullets but play no
    /// sound when ignored, and bombs are not sent DoImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "bomb")
        {
            var t_bombModel = coll.GetComponent<BombModel>();

            switch (mState)
            {
                case (int)EnemyModel.State.LIVE:
                case (int)EnemyModel.State.SPECIAL:
                    OnDamage(t_bombModel.damage);
                    mFallLife -= t_bombModel.damage;

                    if (mFallLife <= 0)
                    {
                        var t_rand = Random.Range(18, 20);
                        SoundManager.getInstance().PlaySFX(t_rand);

                        ChangeState((int)EnemyModel.State.FALL);
                        mTimeFall = TIME_TO_FALL;
                        mRigid.velocity = Vector2.zero;
                    }
                    break;

                default:
                    //Deflect
                    break;
            }
        }
        else if (coll.gameObject.tag == "bullet")
        {
            // There is no null check, so any trigger tagged bullet must carry a BulletModel.
            var t_bulletModel = coll.gameObject.GetComponent<BulletModel>();

            coll.gameObject.SendMessage("DoImpact");

            switch (mState)
            {
                case (int)EnemyModel.State.LIVE:
                case (int)EnemyModel.State.SPECIAL:
                    OnDamage(t_bulletModel.damage);
                    mFallLife -= t_bulletModel.damage;

                    if (mFallLife <= 0)
                    {
                        var t_rand = Random.Range(18, 20);
                        SoundManager.getInstance().PlaySFX(t_rand);

                        ChangeState((int)EnemyModel.State.FALL);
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
