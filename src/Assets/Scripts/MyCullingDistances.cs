/*
 * Culls every camera layer beyond 100 units except layer 19, whose 0 entry falls back to the far
 * clip plane.
 */
using UnityEngine;

public class MyCullingDistances : MonoBehaviour {

	void Start()
	{
		var cam = GetComponent<Camera> ();
		float[] distances = new float[32];
		for (int i = 0; i < distances.Length; i++) 
		{
			if(i != 19)
			{
				distances[i] = 100f;
			}
		}
		cam.layerCullDistances = distances;
	}

	void Update () {
	
	}
}
