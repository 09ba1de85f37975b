/*
 * When the player enters, hides every child of the object tagged Hints and shows child hintNum −
 * 1. After `seconds` it hides that child again and, if selfDestroy is set, removes this trigger.
 */
using UnityEngine;
using System.Collections;

public class MyHintTrigger : MonoBehaviour 
{
	public int hintNum;
	public float seconds;
	public bool selfDestroy;
	
	private Transform hints;
	
	private void Start () 
	{
		hints = GameObject.FindGameObjectWithTag("Hints").transform;
	}
	
	private void OnTriggerEnter (Collider other) 
	{
		if (other.gameObject.tag == "Player")
		{
			int max = hints.childCount;
			// Clearing every hint first means only one hint is visible right after entry.
			for (int i = 0; i < max; i ++)
			{
				hints.GetChild(i).gameObject.SetActive(false);
			}
			// hintNum counts from 1: hintNum 1 shows child 0, and hintNum 0 would be out of range.
			hints.GetChild(hintNum - 1).gameObject.SetActive(true);
			StartCoroutine ("DeactivateHint");
		}
	}
	
	private IEnumerator DeactivateHint()
	{
		yield return new WaitForSeconds(seconds);
		// Hides only its own hint, so a hint shown later by another trigger stays visible.
		hints.GetChild(hintNum - 1).gameObject.SetActive(false);
		
		if (selfDestroy)
		{
			// Destroying the whole object also removes the collider, so the hint does not show
			// again.
			Destroy(gameObject);
		}
	}
}
