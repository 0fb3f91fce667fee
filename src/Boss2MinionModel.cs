/*
 * Absorbs player shots. Bullets and meal objects that collide, and bullets that enter its trigger,
 * are destroyed with the same sound, and nothing else changes.
 */
using UnityEngine;

public class Boss2MinionModel : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D coll){
		if (coll.gameObject.tag == "bullet") {
			Destroy(coll.gameObject);
			SoundManager.getInstance ().PlaySFX (16);
		} else if (coll.gameObject.tag == "meal") {
			Destroy(coll.gameObject);
			SoundManager.getInstance().PlaySFX(16);
		}
	}
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == "bullet") {
			Destroy(coll.gameObject);
			SoundManager.getInstance().PlaySFX(16);
		}
	}
}
