/*
 * Flies a nuke from its source toward a target, then puts it back at the source and sets off the
 * bomb animation, a camera shake and a sound.
 */
using UnityEngine;

public class NukeModel : MonoBehaviour
{
	public bool isActive;
	public GameObject source;
	public GameObject target;
	public GameObject bomb;

	private GameController mCtrl ;

	// Use this for initialization
	void Start () {
		mCtrl = Camera.main.GetComponent<GameController>();
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			// Each frame covers a deltaTime share of the remaining distance, so the nuke slows
			// near the target and the 0.6 gap on y ends the flight.
			transform.position = Vector3.Lerp (transform.position, target.transform.position, Time.deltaTime);
			if (transform.position.y - target.transform.position.y < 0.6F) {
				isActive = false;
				transform.position = source.transform.position;
				bomb.transform.position = target.transform.position ;
				bomb.GetComponent<BombNukeModel>().StartAnimation() ;
				GameController.ShakeCamera(1) ; 
				SoundManager.getInstance().PlaySFX(14) ;
			}
		}
	}

	public void Launch()
	{
		transform.position = source.transform.position;
		isActive = true;
		SoundManager.getInstance ().PlaySFX (23);
	}	

}
