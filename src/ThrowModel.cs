using UnityEngine;

/// <summary>
/// A thrown bomb or meat: flies to target once active. A bomb puts its explosion where it lands
/// and is gone; the meat stays and opens.
/// </summary>
public class ThrowModel : MonoBehaviour {
	public bool isActive;
	public float speed;
	public Vector3 target;
	public GameObject bombObject;

	// Update is called once per frame
	void Update () {
		if (!isActive)
			return;

		transform.position = Vector3.MoveTowards (transform.position, target, speed * Time.deltaTime);
		if (transform.position == target) {
			isActive = false;
			if (bombObject != null) {
				GameObject bomb = Instantiate (bombObject, transform.position, Quaternion.identity) as GameObject;
				bomb.GetComponent<BombModel> ().Boom ();
				Destroy (gameObject);
			} else {
				SendMessage ("OpenMeal");
			}
		}
	}
}
