/*
 * Adds a stop-and-dash special attack to an EnemyModel on the same object. Once the enemy passes
 * below positionY it stops and starts its special attack. After stopDuration seconds it homes on
 * the enemy's target at speed for as long as the enemy stays active.
 */
using UnityEngine;

public class DashSpAttack : MonoBehaviour
{

    public int life;
    public float speed;
    public float stopDuration;
    public float positionY;


    private int mState;
    private EnemyModel mEnemy;
    private Rigidbody2D mRigid;
    private Animator mAnimator;
    private float mTimeToStop;

    // Use this for initialization
    void Start()
    {
        mEnemy = GetComponent<EnemyModel>();
        mAnimator = GetComponent<Animator>();
        mRigid = GetComponent<Rigidbody2D>();

        mState = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs, and no timer advances, while the EnemyModel is inactive.
        if (mEnemy.isActive == false) return;

        switch (mState)
        {
            case 0:
                // State 0 only watches the height and sets no velocity itself; it switches on the
                // first frame below positionY.
                if(transform.position.y < positionY)
                {
                    mState = 1;
                    mAnimator.SetTrigger("stateIdle");
                    mTimeToStop = 0;

                    mEnemy.startSpecialAttack();
                }
                break;

            case 1:
                mRigid.velocity = Vector2.zero;
                mTimeToStop += Time.deltaTime;

                if(mTimeToStop > stopDuration)
                {
                    mState = 2;
                    mAnimator.SetTrigger("stateDash");
                }
                break;

            case 2:
                // The direction is recomputed every frame so the dash follows a moving target, and
                // this state never ends here.
                var t_distance = mEnemy.getTarget().transform.position - transform.position;
                var t_velocity = new Vector2(t_distance.x, t_distance.y).normalized;

                mRigid.velocity = t_velocity * speed;
                break;
        }
    }
}
