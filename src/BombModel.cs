using UnityEngine;

public class BombModel : MonoBehaviour {
	public int damage;
	public float bombForce;

	private Animator mAnimator;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The animator is fetched here because nothing else sets it before the explosion.
	/// </summary>
	public void Boom() {
		mAnimator = GetComponent<Animator> ();
		mAnimator.SetTrigger ("boom");

		SoundManager.getInstance ().PlaySFX (0);
	}

	public void OnDestroyObject() {
		Destroy (gameObject);
	}
}
