/*
 * Relays shots to the aim controller, starting play and its music when the first shot arrives in
 * stand-by.
 */
using UnityEngine;

public class GunTrigger : MonoBehaviour
{
	public AimController aimController ;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Shoot()
	{
		if (GameController.State == GameController.GameState.StandBy)
		{
			GameController.State = GameController.GameState.Started;
			SoundManager.getInstance().music.volume = SoundManager.VOLUME_MUSIC_PLAY;
			SoundManager.getInstance().music.Play();
		}
		aimController.SendMessage("FireTrigger"); 
	}

	public void UnArm(){
	}

	public void StartShoot(){
		// Counts shot starts in a shared static, which ResultController.Init resets to zero.
		GameController.GunDown++;
	}
}
