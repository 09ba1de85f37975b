using UnityEngine;

public class ZombieBehaviour : MonoBehaviour {

	NavMeshAgent agent;
	public Transform target;

	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent> ();
	}
	
	// Update is called once per frame
	void Update () {
		agent.SetDestination (target.position);
	}
}
