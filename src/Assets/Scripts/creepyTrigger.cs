/*
 * Plays an audio source at its starting volume when something enters the trigger, and fades it by
 * one volume unit per second after it leaves.
 */
using UnityEngine;

public class creepyTrigger : MonoBehaviour {

	public AudioSource creepyKids;
	bool isExit = false;
	float volume;
	
	void Start ()
	{
		volume = creepyKids.volume;
	}
	
	void Update ()
	{
		if (isExit)
		{
			creepyKids.volume -= 1 * Time.deltaTime;	
		}
		
	}
	
	void OnTriggerEnter ()
	{
		isExit = false;
		creepyKids.volume = volume;
		creepyKids.Play();
	}
	
	void OnTriggerExit ()
	{

		isExit = true;
	
	}
}
