/*
 * Moves a boss projectile straight down once isActive is set and resolves what it touches.
 * Reaching a wall spawns and detonates a bomb, reports wall damage and removes the projectile.
 * Solid bullets and meals it touches are destroyed. A trigger bullet whose ThrowModel has a bomb
 * makes it explode in mid-air.
 */
using UnityEngine;

public class BossBullet : MonoBehaviour
{

    public bool isActive;
    public float speed;
    public int damage;
    public GameObject bombObject;

    private Rigidbody2D mRigid;
    private Vector2 mDirection;
    private GameController mCtrl;
    // Use this for initialization
    void Start()
    {
        mRigid = this.GetComponent<Rigidbody2D>();
        mCtrl = Camera.main.GetComponent<GameController>();
        // The velocity is fixed from speed once, in Start, so later changes to speed have no
        // effect; speed 3 gives (0, -3).
        mDirection = new Vector2(0, -1 * speed);
    }

    // Update is called once per frame
    void Update()
    {
        if (isActive)
        {
            // Velocity is reapplied every active frame, so any change from contacts is overwritten
            // on the next frame.
            mRigid.velocity = mDirection;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "wall")
        {
            var t_bomb = Instantiate(bombObject, transform.position, Quaternion.identity) as GameObject;
            t_bomb.GetComponent<BombModel>().Boom();

            mCtrl.SendMessage("OnWallDamage", damage);
            Destroy(this.gameObject);
        }
        else if(coll.gameObject.tag == "bullet" || coll.gameObject.tag=="meal")
        {
            Destroy(coll.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.tag == "bullet")
        {
            var t_throwModel = coll.gameObject.GetComponent<ThrowModel>();
            // The explosion uses this projectile's own bombObject; the ThrowModel's bomb only
            // decides whether it happens. The other bullet is destroyed either way.
            if(t_throwModel != null && t_throwModel.bombObject != null)
            {
                var t_bomb = Instantiate(bombObject, transform.position, Quaternion.identity) as GameObject;
                t_bomb.GetComponent<BombModel>().Boom();
                Destroy(this.gameObject);
            }

            Destroy(coll.gameObject);
        }
    }
}
