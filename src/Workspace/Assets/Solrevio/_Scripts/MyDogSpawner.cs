/*
 * Spawns the dog prefab here when ImportantValues[1] is 1, then unlocks achievement 48 and removes
 * this spawner.
 */
using UnityEngine;
using CyneVik.Utils;

public class MyDogSpawner : MonoBehaviour 
{
	public GameObject dog;
	
	private void Start () 
	{
		if (CloudVariables.ImportantValues[1] == 1)
		{
			Instantiate(dog, transform.position, transform.rotation);
			GpGames.UnlockAchievement(48);
			Destroy(gameObject);
		}
	}
}
