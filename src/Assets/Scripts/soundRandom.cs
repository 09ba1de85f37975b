/*
 * Replays one clip forever, each time from a random start time at a random pitch, with a random
 * pause between plays.
 */
using UnityEngine;
using System.Collections;

public class soundRandom : MonoBehaviour {

	public AudioSource randomSound;
	public float SoundTimeMin;
	public float SoundTimeMax;
	
	public float PauseTimeMin;
	public float PauseTimeMax;
	
	public float PitchMin;
	public float PitchMax;
	
	// Use this for initialization
	void Start () {
		SoundTimeMin = 0;
		
		// Keeps the start time inside the clip: with a 3 second clip and SoundTimeMax 5, the
		// maximum becomes 2.9.
		if (SoundTimeMax >= randomSound.clip.length)
		{
			SoundTimeMax = randomSound.clip.length - 0.1f;
		}
		
		StartCoroutine("playRandom");
	}
	
	IEnumerator playRandom()
	{
		while (true)
		{
			randomSound.time = UnityEngine.Random.Range(SoundTimeMin, SoundTimeMax);
			randomSound.pitch = UnityEngine.Random.Range(PitchMin,PitchMax);
			randomSound.Play();
			
			yield return new WaitForSeconds (UnityEngine.Random.Range(PauseTimeMin,PauseTimeMax));
			
		}
	}
}
