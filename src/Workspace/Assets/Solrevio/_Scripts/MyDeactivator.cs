/*
 * One second after this component starts, deactivates every GameObject in the oo array.
 */
using UnityEngine;
using System.Collections;

public class MyDeactivator : MonoBehaviour 
{
	public GameObject[] oo;
	
	private void Start () 
	{
		StartCoroutine("TurnOff");	
	}
	
	private IEnumerator TurnOff()
	{
		yield return new WaitForSeconds(1f);
		
		foreach (GameObject o in oo)
		{
			o.SetActive(false);
		}
	}
}
