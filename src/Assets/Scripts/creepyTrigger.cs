using UnityEngine;

public class creepyTrigger : MonoBehaviour {

	public AudioSource creepyKids;
	bool isExit = false;
	
	void Update ()
	{
		if (isExit)
		{
			creepyKids.volume -= 1 * Time.deltaTime;	
		}
		
	}
	
	void OnTriggerEnter ()
	{
		
		creepyKids.Play();
	}
	
	void OnTriggerExit ()
	{

		isExit = true;
	
	}
}
