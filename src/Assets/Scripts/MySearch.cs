/*
 * Each frame sets target to the object of the nearest collider on searchLayer within viewDistance,
 * or null when there is none. Colliders are ranked by squared distance between positions, which
 * gives the same order as distance.
 */
using UnityEngine;

public class MySearch : MonoBehaviour {

	public GameObject target;
	public float viewDistance;
	public LayerMask searchLayer;

	void Update () {
		target = goSearch ();
	}

	// Ближайший объект слоя searchLayer в пределах viewDistance
	public GameObject goSearch()
	{
		GameObject nearest = null;
		float nearestDistance = Mathf.Infinity;
		foreach (Collider col in Physics.OverlapSphere (transform.position, viewDistance, searchLayer))
		{
			float d = (col.transform.position - transform.position).sqrMagnitude;
			if (d < nearestDistance)
			{
				nearestDistance = d;
				nearest = col.gameObject;
			}
		}
		return nearest;
	}
}
