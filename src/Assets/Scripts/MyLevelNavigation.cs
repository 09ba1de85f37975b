/*
 * Points the goal arrow at the child navigation points in order. It advances when the player comes
 * within the current point's distance, and the last point stays the goal.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyLevelNavigation : MonoBehaviour {

	private TeamSwitchAdvanced team;
	private MyArrowGoal arrow;
	private List<MyLevelNavigationPoint> points;
	private int pointNum = 0;

	void Start () {
		points = new List<MyLevelNavigationPoint> ();
		arrow = GameObject.FindGameObjectWithTag ("Arrow").GetComponent<MyArrowGoal> ();
		int cnt = transform.childCount;
		for (int i = 0; i < cnt; ++i)
		{
			points.Add (transform.GetChild(i).GetComponent<MyLevelNavigationPoint>());
		}
	}
	
	void Update () {
		if (!arrow.active) return;

		if (arrow.goal != points[pointNum].transform)
		{
			arrow.goal = points[pointNum].transform;
		}
		// The index never passes the last point, so points[pointNum] stays in range. Example: with
		// a radius of 5, a player 4 units away advances to the next point.
		if (pointNum < points.Count - 1)
		{
			if(arrow.curPlayerTransform != null)
			{
				if(Vector3.Distance(arrow.curPlayerTransform.position, points [pointNum].transform.position) < points[pointNum].distance)
				{
					pointNum++;
				}
			}
		}
	}
}
