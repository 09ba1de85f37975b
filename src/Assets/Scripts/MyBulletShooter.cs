/*
 * Unity MonoBehaviour component whose Start and per-frame Update callbacks have empty bodies.
 */
using UnityEngine;

public class MyBulletShooter : MonoBehaviour {


	void Start () {
	
	}
	

	void Update () {
	
	}
}
