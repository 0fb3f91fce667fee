/*
 * Runs a helper that locks onto the nearest active enemy, or failing that an active boss, turns to
 * face it and fires jittered bullets at it. Update searches while mTarget is empty and otherwise
 * tracks the locked target, releasing a boss that goes inactive. FireToTarget shoots at the
 * target, or stops the attack animation and clears the lock once the target is gone.
 */
using UnityEngine;

public class AssistModel : MonoBehaviour {
	public GameObject startBulletPos;
	public GameObject bulletObject;

	private GameObject mTarget;
	private Animator mAnimator;

	// Use this for initialization
	void Start () {
		mTarget = null;
		mAnimator = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing is acquired or tracked during StandBy.
		if (GameController.State == GameController.GameState.StandBy)
			return;

		if (mTarget == null) {
			// The nearest active enemy within 8 units wins: enemies at 5 and 3 units give the one
			// at 3, and one at 9 is ignored. lastDistance is compared only after mTarget is set,
			// so its starting value of 0 never matters.
			float lastDistance = 0f;
			GameObject[] enemies = GameObject.FindGameObjectsWithTag ("enemy");
			foreach (var enemy in enemies) {
				EnemyModel model = enemy.GetComponent<EnemyModel> ();
				if (model != null && model.isActive) {
					float dist = Vector3.Distance(enemy.transform.position, transform.position);
					if (dist < 8f) {
						if (mTarget == null || dist < lastDistance) {
							lastDistance = dist;
							mTarget = enemy;
						}
					}
				}
			}
			// With no enemy in range, bosses are checked as 3, 1, 2 with no distance limit. Each
			// active one overwrites the previous, so an active Boss2 takes precedence.
			if (mTarget == null) {
				// search boss
				Boss3Model boss3 = FindObjectOfType<Boss3Model> ();
				if (boss3 != null && boss3.isActive) {
					mTarget = boss3.gameObject;
				} 
				Boss1Model boss1 = FindObjectOfType<Boss1Model> ();
				if (boss1 != null && boss1.isActive) {
					mTarget = boss1.gameObject;
				} 
				Boss2Model boss2 = FindObjectOfType<Boss2Model> ();
				if (boss2 != null && boss2.isActive) {
					mTarget = boss2.gameObject;
				}
			}
		} else {
			var toTarget = mTarget.transform.position - transform.position;
			// Facing the target keeps transform.rotation aligned with it, and FireToTarget gives
			// that rotation to each bullet.
			transform.rotation = Quaternion.LookRotation(new Vector3 (0f, 0f, 1f), toTarget);
			mAnimator.SetBool ("isAttack", true);

			Boss3Model boss3 = FindObjectOfType<Boss3Model> ();
			Boss1Model boss1 = FindObjectOfType<Boss1Model> ();
			Boss2Model boss2 = FindObjectOfType<Boss2Model> ();
			// A locked boss that has gone inactive is released, so the next frame searches again.
			if (boss3.gameObject == mTarget && !boss3.isActive)
				mTarget = null;
			if (boss1.gameObject == mTarget && !boss1.isActive)
				mTarget = null;
			if (boss2.gameObject == mTarget && !boss2.isActive)
				mTarget = null;
		}
	}

	public void FireToTarget() {
		// Unity's overloaded null check treats a destroyed target as null, which leads to the else
		// branch that stops the attack and clears the lock.
		if (mTarget != null && mTarget.transform != null)
		{
			GameObject bullet = Instantiate (bulletObject, startBulletPos.transform.position, transform.rotation) as GameObject;
			BulletModel bulletModel = bullet.GetComponent<BulletModel> ();
			// A ±0.1 jitter on x is applied, and the direction runs from the muzzle to the
			// jittered point.
			float randomX = UnityEngine.Random.Range (mTarget.transform.position.x - 0.1f, mTarget.transform.position.x + 0.1f);
			Vector3 targetPos = new Vector3(randomX, mTarget.transform.position.y, mTarget.transform.position.z);
			bulletModel.isActive = true;
			bulletModel.direction = targetPos - startBulletPos.transform.position;
			bulletModel.Go ();

			// The object's name picks the shot sound.
			if (gameObject.name == "assist1") {
				SoundManager.getInstance().PlaySFX(11, SoundManager.VOLUME_2);
			} else {
				SoundManager.getInstance().PlaySFX(12, SoundManager.VOLUME_2);
			}
		} else {
			mAnimator.SetBool ("isAttack", false);
			mTarget = null;
		}
	}

	public void Reset() {
		mTarget = null;
	}
}
