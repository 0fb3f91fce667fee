/*
 * Holds a player shot's settings. Go launches it with a single impulse, and DoImpact, which the
 * bosses call by name on a hit, removes it unless it is piercing and can spawn an explosion. An
 * active shot is also destroyed once no camera renders it.
 */
using UnityEngine;

public class BulletModel : MonoBehaviour
{

    public float speed;
    public float delay;
    public Vector3 direction;
    public bool isActive;
    public int damage;
    public bool isPiercing;
    public GameObject bombObject;

    private Rigidbody2D mRigid;

    // Use this for initialization
    void Start()
    {

    }

    public void Go()
    {
        if (mRigid == null)
        {
            mRigid = GetComponent<Rigidbody2D>();
        }

        // Scaling by mass makes the impulse change the velocity by exactly speed along direction:
        // speed 8 with mass 0.5 gives an impulse of 4 and a change of 8. A zero direction
        // normalises to zero, and the shot does not move.
        mRigid.AddForce(direction.normalized * speed * mRigid.mass, ForceMode2D.Impulse);
    }

    public void DoImpact()
    {
        // Destroy takes effect at the end of the frame, so the bomb below still spawns for a
        // non-piercing shot.
        if(!isPiercing)
            Destroy(this.gameObject);

        if(bombObject != null)
        {
            var t_bomb = Instantiate(bombObject, transform.position, Quaternion.identity) as GameObject;
            t_bomb.GetComponent<BombModel>().Boom();            
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (isActive)
        {
        }
    }

    void OnBecameInvisible()
    {
        // Only active shots are removed when they leave every camera's view.
        if (isActive)
        {
            if (gameObject != null)
            {
                DestroyObject(gameObject);
            }
        }
    }
}
