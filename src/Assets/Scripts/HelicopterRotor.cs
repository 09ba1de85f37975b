/*
 * Spins the object 25 degrees about its local Y axis every frame, so the speed follows the frame
 * rate.
 */
using UnityEngine;

public class HelicopterRotor : MonoBehaviour
{

	Vector3 rot;

	void Start()
	{
		rot = new Vector3 (0, 25, 0);
	}

	void Update () {
		transform.Rotate (rot);
	}
}
