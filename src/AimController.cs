/*
 * Moves an aiming reticle by device tilt, turns the actor and a fading red aim line toward it, and
 * turns fire and throw input into spawned projectiles. Awake, ThrowBomb and ThrowMeal record the
 * current tilt as the neutral vertical pose. Update maps tilt to a clamped reticle position every
 * frame and counts down the repeat timer that Fire starts, calling FireTrigger when it expires.
 * ThrowBomb or ThrowMeal shows the reticle, and UnThrowBomb or UnThrowMeal hides it again and
 * launches the object toward where the reticle stands.
 */
using UnityEngine;
using UnityEngine.UI;

public class AimController : MonoBehaviour {
	public GameObject actor;
	public GameObject bombObject;
	public GameObject mealObject;
	public GameObject debugText;

	private LineRenderer mLine;
	private ActorController mActor;
	private SpriteRenderer mRenderer;
	private bool mIsFire;
	private float mTimeToFire;
	private BulletModel mCurrentBullet;
	private Animator mActorAnimator;
	private GameController mCtrl;
	private float mAccOriginX;
	private float mAccOriginY;
	private float mOffsetY;
	private Text txtDebug;

	void Awake()
	{
		Vector3 acc = Vector3.Lerp(Vector3.zero, Input.acceleration,Time.deltaTime);
		mAccOriginX = acc.x;
		mAccOriginY = acc.y;
		// mOffsetY cancels the resting vertical tilt. If acceleration.y reads -0.5 here, a later
		// reading of -0.5 gives 0, so the starting pose puts the reticle at y 0.
		mOffsetY = -Input.acceleration.y;
	}

	// Use this for initialization
	void Start () {

		mLine = GetComponent<LineRenderer> ();
		mRenderer = GetComponent<SpriteRenderer> ();
		mActor = actor.GetComponent<ActorController> ();
		mActorAnimator = actor.GetComponent<Animator> ();
		mCtrl = Camera.main.GetComponent<GameController>();
		txtDebug = debugText.GetComponent<Text>();
		mIsFire = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Tilt becomes a target position before smoothing and clamping. An x tilt of 0.3 gives x
		// 1.8, and a y tilt 0.2 above neutral gives y 2.0.
		Vector3 pos = Input.acceleration;
		pos.y += mOffsetY;
		pos.x *= 6f;
		pos.y *= 10f;

		float smoothVelocity = 0f;
		float smoothVelocityY = 0f;
		// SmoothDamp eases from the reticle's current position toward the tilt target over about
		// 0.1 s. The velocity starts at zero on each frame.
		pos.x = Mathf.SmoothDamp (transform.position.x, pos.x, ref smoothVelocity, 0.1f);
		pos.x = Mathf.Clamp (pos.x, -GameController.MAX_WIDTH, GameController.MAX_WIDTH);
		pos.y = Mathf.SmoothDamp (transform.position.y, pos.y, ref smoothVelocityY, 0.1f);
		pos.y = Mathf.Clamp (pos.y, GameController.MAX_BOTTOM, GameController.MAX_TOP);

		// A hidden reticle is pinned to the bottom edge, so it moves vertically only while a bomb
		// or meal is being aimed.
		if (!mRenderer.enabled) {
			pos.y = GameController.MAX_BOTTOM;
		}


		pos.z = transform.position.z;
		transform.position = pos;

		// LookRotation with forward along +z turns the actor's local up axis toward the reticle
		// within the 2D plane.
		actor.transform.rotation = Quaternion.LookRotation (new Vector3 (0f, 0f, 1f), transform.position - actor.transform.position);


		mLine.SetWidth(0.05f, 0.05f);
		mLine.SetColors(Color.red, Color.clear);

		mLine.SetPosition(0, actor.transform.position);
		// The aim line is 14 times the actor-to-reticle offset, so it reaches well past the
		// reticle.
		var targetPos = (transform.position - actor.transform.position);
		targetPos *= 14f;
		targetPos.z = -1f;
		mLine.SetPosition(1, actor.transform.position + targetPos);

		// A non-positive GunDown stops the actor's firing animation and is floored at zero.
		if (GameController.GunDown <= 0) {
			GameController.GunDown = 0;
			mActorAnimator.SetBool("isFire", false);
		}

		// While fire is held, the shot repeats at the weapon's delay.
		if (mIsFire) {
			mTimeToFire -= Time.deltaTime;
			if (mTimeToFire <= 0f) {
				// Reloading with the delay keeps a steady rhythm. With a delay of 0.2 s, holding
				// fire shoots at about 0.2, 0.4 and 0.6 s after Fire.
				mTimeToFire = mCurrentBullet.delay;
				FireTrigger ();
			}
		}
	}

	public void Fire()
	{
		// Fire does not shoot at once, because the first shot waits one full delay. The weapon is
		// read here only, so its delay holds until Fire is called again.
		mIsFire = true;
		mCurrentBullet = mActor.GetCurrentWeapon ().GetComponent<BulletModel> ();
		mTimeToFire = mCurrentBullet.delay;
	}
	public void UnFire()
	{
		// Each release lowers GunDown by one, never below zero. Clearing mIsFire stops the repeat
		// in Update.
		GameController.GunDown--;
		if (GameController.GunDown < 0)
			GameController.GunDown = 0;

		mIsFire = false;
	}

	public void FireTrigger() {
		// When shooting is not allowed, the trigger releases itself through UnFire, which ends the
		// repeat, and a refusal sound plays instead.
		if (!GameController.CanShoot) { 
			UnFire ();
			SoundManager.getInstance ().PlaySFX (22);
			return;
		}
		mActorAnimator.SetBool("isFire", true);
		var actorRotate = Quaternion.LookRotation (new Vector3 (0f, 0f, 1f), transform.position - actor.transform.position);
		// The bullet is spawned from the current weapon prefab at the muzzle point and faces the
		// same way as the actor.
		GameObject bullet = Instantiate (mActor.GetCurrentWeapon(), mActor.startBulletPos.transform.position, actorRotate) as GameObject;

		BulletModel bulletModel = bullet.GetComponent<BulletModel> ();
		mCtrl.SendMessage ("ShootBullet");

		// A ±0.02 jitter on the target x spreads repeated shots. The direction is measured from
		// the actor, not from the muzzle.
		float randomX = Random.Range (transform.position.x - 0.02f, transform.position.x + 0.02f);
		Vector3 targetPos = new Vector3(randomX, transform.position.y, transform.position.z);
		bulletModel.isActive = true;
		bulletModel.direction = targetPos - actor.transform.position;
		bulletModel.Go ();

		// weaponType picks the shot sound: types 3 and 4 each have their own, and every other type
		// shares one.
		if (mActor.weaponType == 3) {
			SoundManager.getInstance ().PlaySFX (12);
		} else if (mActor.weaponType == 4) {
			SoundManager.getInstance ().PlaySFX (10);
		} else {
			SoundManager.getInstance ().PlaySFX (11);
		}
	}

	public void ThrowBomb() {
		if (GameController.CanBomb) {
			mRenderer.enabled = true;
			// Showing the reticle restarts it at the origin and re-captures the tilt, so the
			// device's current pose becomes neutral.
			transform.position = Vector3.zero;
			Vector3 acc = Vector3.Lerp(Vector3.zero, Input.acceleration,Time.deltaTime);
			mAccOriginX = acc.x;
			mAccOriginY = acc.y;
			mOffsetY = -Input.acceleration.y;

		} else {
			SoundManager.getInstance().PlaySFX(7);
		}
	}
	public void UnThrowBomb() {
		if (!GameController.CanBomb)
			return;
		
		// The object lands where the reticle stands at release. The position is a Vector3 struct,
		// so it is copied, and later reticle moves do not steer it.
		mRenderer.enabled = false;

		GameObject bomb = Instantiate (bombObject, actor.transform.position, Quaternion.identity) as GameObject;
		ThrowModel bombModel = bomb.GetComponent<ThrowModel> ();
		bombModel.target = transform.position;
		bombModel.isActive = true;

		// The GameController on the main camera is told by message that a bomb was used.
		mCtrl.SendMessage ("UseBomb");
	}

	public void ThrowMeal() {
		if (GameController.CanMeat) {
			mRenderer.enabled = true;
			transform.position = Vector3.zero;
			// This is the same reset as ThrowBomb, gated by CanMeat instead.
			Vector3 acc = Vector3.Lerp(Vector3.zero, Input.acceleration,Time.deltaTime);
			mAccOriginX = acc.x;
			mAccOriginY = acc.y;
			mOffsetY = -Input.acceleration.y;
		} else {
			SoundManager.getInstance().PlaySFX(7);
		}
	}

	public void UnThrowMeal() {
		if (!GameController.CanMeat)
			return;

		mRenderer.enabled = false;

		GameObject meat = Instantiate (mealObject, actor.transform.position, Quaternion.identity) as GameObject;
		ThrowModel mealModel = meat.GetComponent<ThrowModel> ();
		mealModel.target = transform.position;
		mealModel.isActive = true;

		mCtrl.SendMessage ("UseMeat");
	}

	public void UnThrow() {
		// The null check covers a call that arrives before Start has fetched the renderer.
		if (mRenderer != null) {
			mRenderer.enabled = false;
		}
	}
}
