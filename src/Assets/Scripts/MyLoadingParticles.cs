/*
 * Restarts this object's particle system every 0.6 seconds through an endless coroutine started in
 * Start, for as long as the object stays active.
 */
using UnityEngine;
using System.Collections;

public class MyLoadingParticles : MonoBehaviour {

	private ParticleSystem sys;
	// Use this for initialization
	void Start () {
		sys = GetComponent<ParticleSystem>();
		StartCoroutine ("Play");
	}

	IEnumerator Play()
	{
		while (true) 
		{
			sys.Stop();
			sys.Play();
			print ("Particles");
			yield return new WaitForSeconds (0.6f);
		}
	}

    public void ShootEnemy()
    {
        print("SADAD");
    }
}
