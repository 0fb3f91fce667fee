/*
 * Clears the screen as a nuke. StartAnimation shows and animates it, and WashScreen deals 100
 * damage to every active tagged enemy, sends OnNuke to each boss found, and then hides itself.
 */
using UnityEngine;

public class BombNukeModel : MonoBehaviour {
	private static int NUKE_DAMAGE = 100;

	private Animator mAnimator;
	private SpriteRenderer mRenderer;

	// Use this for initialization
	void Start () {
		mAnimator = GetComponent<Animator> ();
		mRenderer = GetComponent<SpriteRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void WashScreen() {
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("enemy");
		foreach (var enemy in enemies) {
			EnemyModel model = enemy.GetComponent<EnemyModel> ();
			if (model != null && model.isActive) {
				model.OnDamage(NUKE_DAMAGE);
			}
		}

		Boss3Model boss3 = FindObjectOfType<Boss3Model> ();
		if (boss3 != null) {
			// Bosses get the damage by message, so each boss decides whether to react; Boss1Model
			// ignores it while inactive or dying.
			boss3.SendMessage ("OnNuke", NUKE_DAMAGE);
		}
		Boss1Model boss1 = FindObjectOfType<Boss1Model> ();
		if (boss1 != null) {
			boss1.SendMessage ("OnNuke", NUKE_DAMAGE);
		}
		Boss2Model boss2 = FindObjectOfType<Boss2Model> ();
		if (boss2 != null) {
			boss2.SendMessage ("OnNuke", NUKE_DAMAGE);
		}

		mRenderer.enabled = false;
		mAnimator.enabled = false;
	}

	public void StartAnimation() {
		mRenderer.enabled = true;
		mAnimator.enabled = true;
	}
}
