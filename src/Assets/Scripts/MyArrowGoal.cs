/*
 * Turns this object each frame to face goal, when one is set, and records the transform of the
 * team member the player controls.
 */
using UnityEngine;

public class MyArrowGoal : MonoBehaviour {

	public bool active = true;
	public Transform goal;
	public Transform curPlayerTransform;
	private TeamSwitchAdvanced team;

	void Start () {
		team = GameObject.FindGameObjectWithTag ("TeamSwitch").GetComponent<TeamSwitchAdvanced> ();
	}

	void Update () {
		curPlayerTransform = team.controllers[team.num].transform;
		if (goal != null)
		{
			transform.LookAt (goal.position);
		}
	}
}
