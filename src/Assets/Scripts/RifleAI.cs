/*
 * Shoot fires this object's vp_Shooter, fetched once in Awake.
 */
using UnityEngine;

public class RifleAI : MonoBehaviour {

	private vp_Shooter shooter;

	void Awake () {
		shooter = GetComponent<vp_Shooter> ();
	}

	public void Shoot()
	{
		shooter.TryFire ();
	}
}
