/*
 * Runs a repeating dart trap. After startDelay, the child arrows move along this trap's forward
 * axis at arrowSpeed. Every reloadSpeed seconds they snap back to a fixed local spot and stop.
 * After afterReloadDelay, the shot sound plays and they move again. The active flag, shared by the
 * coroutines and Update, controls when the arrows move.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MyDartsTrap : MonoBehaviour 
{
	public float startDelay;
	public float arrowSpeed;
	public float reloadSpeed;
	public float afterReloadDelay;
	
	private bool active;
	
	public AudioClip shotSound;
	private AudioSource audio;
	
	private Transform arrows;
	
	private void Start () 
	{
		audio = GetComponent<AudioSource>();
		// The clip is assigned once here, so each Play in ReloadDelay replays the same shot sound.
		audio.clip = shotSound;
		
		arrows = transform.GetChild(0);
		StartCoroutine("StartDelay");
	}
	
	private IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(startDelay);
		active = true;
		StartCoroutine("Reload");
	}
	
	private IEnumerator Reload()
	{
		yield return new WaitForSeconds(reloadSpeed);
		
		// The reset position is local to this trap, so the arrows return to the same spot on the
		// trap wherever it sits.
		arrows.localPosition = new Vector3(0, 0.275f, -0.5f);
		active = false;
		
		StartCoroutine("ReloadDelay");
	}
	
	private IEnumerator ReloadDelay()
	{
		yield return new WaitForSeconds(afterReloadDelay);
		
		audio.Play();
		active = true;
		StartCoroutine("Reload");
	}
	
	private void Update () 
	{
		if (active)
		{
			// The movement uses this trap's forward direction in world space, not the arrows' own
			// orientation.
			arrows.Translate(transform.forward * arrowSpeed * Time.deltaTime, Space.World);
		}
	}
}
