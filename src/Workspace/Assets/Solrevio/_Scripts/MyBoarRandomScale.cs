/*
 * When the object starts, picks one random factor between 0.75 and 1 and applies it evenly to the
 * scale of the second child.
 */
using UnityEngine;

public class MyBoarRandomScale : MonoBehaviour 
{
	private void Start () 
	{
		float randomScale = Random.Range(0.75f, 1f);
		Vector3 newScale = new Vector3(randomScale, randomScale, randomScale);
		
		transform.GetChild(1).localScale = newScale;
	}
}
