/*
 * Acts as the level-exit trigger. When the player enters, it counts colliders on teamLayer within
 * 20 units. Only if exactly teamSize + 2 are found does it start EndLevelVideo on the Canvas
 * object's MyLoadingScreen and hide blockingObject, and this happens once. Otherwise it shows
 * child 10 of the Hints object for four seconds.
 */
using UnityEngine;
using System.Collections;

public class MyGameEnd : MonoBehaviour 
{
	private MyLoadingScreen canvas;
	private Transform hints;
	private bool activated;
	
	public LayerMask teamLayer;
	public int teamSize;
	
	public GameObject blockingObject;
	
	private void Awake()
	{
		canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<MyLoadingScreen>();
	}
	
	private void Start()
	{
		hints = GameObject.FindGameObjectWithTag("Hints").transform;
	}
	
	private void OnTriggerEnter (Collider other) 
	{
		if (activated == false)
		{
			if (other.gameObject.tag == "Player")
			{
				// OverlapSphere counts colliders, not objects, so a member with two colliders on
				// teamLayer counts twice.
				Collider[] teamCheck = Physics.OverlapSphere(transform.position, 20, teamLayer);
				
				// For example, teamSize 3 needs exactly 5 colliders; 4 or 6 both show the hint
				// instead.
				if (teamCheck.Length == teamSize + 2)
				{
					// Set before ending, so any later entry into the trigger is ignored.
					activated = true;
					
					// The coroutine is started on the canvas component, so it belongs to the
					// canvas and not to this trigger.
					canvas.StartCoroutine("EndLevelVideo");
					blockingObject.SetActive(false);
				}
				else
				{
					hints.GetChild(10).gameObject.SetActive(true);
					// Each failed entry starts its own four-second timer, so the first timer to
					// finish hides the hint.
					StartCoroutine ("DeactivateHint");
				}	
			}
		}
	}
	
	private IEnumerator DeactivateHint()
	{
		yield return new WaitForSeconds(4f);
		hints.GetChild(10).gameObject.SetActive(false);
	}
}
