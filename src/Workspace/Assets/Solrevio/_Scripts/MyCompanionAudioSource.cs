/*
 * Plays clips on this object's AudioSource with a limit on how often they can play. Urgent clips
 * always interrupt right away. Other clips play only while canPlay is true, and each one then
 * blocks further non-urgent clips for cooldownTime seconds.
 */
using UnityEngine;
using System.Collections;

public class MyCompanionAudioSource : MonoBehaviour 
{
	public bool canPlay = true;
	public float cooldownTime;
	private AudioSource source;
	
	private void Start () 
	{
		source = GetComponent<AudioSource>();
	}
	
	public void MakeSound(AudioClip clip, bool urgent)
	{
		// Urgent calls neither check the cooldown nor start it.
		if (urgent)
		{
			source.Stop();
			source.clip = clip;
			source.Play();
		}
		else if (canPlay)
		{
			source.clip = clip;
			source.Play();
			canPlay = false;
			// Cooldown is the only code here that sets canPlay back to true.
			StartCoroutine("Cooldown");
		}
	}
	
	private IEnumerator Cooldown()
	{
		yield return new WaitForSeconds(cooldownTime);
		canPlay = true;
	}
}
