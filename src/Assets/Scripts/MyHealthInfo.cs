/*
 * Shows the player's health on all child TextMeshes, rounded up to a whole number with a percent
 * sign, and rewrites them only when the text changes.
 */
using UnityEngine;

public class MyHealthInfo : MonoBehaviour {

	private TextMesh[] tms;
	private string prev;
	
	void Start () {
		tms = GetComponentsInChildren<TextMesh> ();
	}
	
	void Update () {
		if (handler != null) 
		{
			string cur = Mathf.Ceil(handler.Health.Get()) + "%";

			if (prev != cur)
			{
				foreach (var item in tms) 
				{
					item.text = cur;
				}
				prev = cur;
			}
		}
	}
	
	public vp_FPPlayerEventHandler handler;
}
