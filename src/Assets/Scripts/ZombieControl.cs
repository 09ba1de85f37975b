using UnityEngine;

public class ZombieControl : MonoBehaviour {

	NavMeshAgent agent;

	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent> ();
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit rch;
			if (Physics.Raycast (ray, out rch, 100)) {
				agent.SetDestination (rch.point);
			}
		}
	}
}
