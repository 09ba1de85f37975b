using UnityEngine;

public class ZombieCamera : MonoBehaviour {

	public Transform zombie;
	Vector3 offset;

	// Use this for initialization
	void Start () {
	    offset = transform.position - zombie.position;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = zombie.position + offset;
	}
}
