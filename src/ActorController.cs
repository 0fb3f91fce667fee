using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's gunner: bullets leave from startBulletPos, and weaponType picks the bullet
/// template of weapons.
/// </summary>
public class ActorController : MonoBehaviour {
	public GameObject startBulletPos;
	public int weaponType;
	public List<GameObject> weapons;

	public GameObject GetCurrentWeapon() {
		return weapons [weaponType];
	}
}
