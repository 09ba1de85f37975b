/*
 * Holds the reach radius for a navigation point and draws it as a cyan wire sphere in the editor.
 */
using UnityEngine;

public class MyLevelNavigationPoint : MonoBehaviour {

	public float distance;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere (transform.position, distance);
	}
}
