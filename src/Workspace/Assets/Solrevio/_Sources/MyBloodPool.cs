/*
 * PoolBlood places a copy of the bloodStain prefab at this object's position while the
 * MyBloodStainLimit tagged Pool has free stains, using up one each time. CallBloodScreen shows
 * bloodScreen.
 */
using UnityEngine;

public class MyBloodPool : MonoBehaviour 
{
	public GameObject bloodScreen;
	public GameObject bloodStain;
	private MyBloodStainLimit limit;
	
	public void CallBloodScreen()
	{
		bloodScreen.SetActive(true);
	}
	
	public void PoolBlood()
	{
		if (limit == null)
		{
			limit = GameObject.FindGameObjectWithTag("Pool").GetComponent<MyBloodStainLimit>();
		}
		
		if (limit.freeStains > 0)
		{
			limit.freeStains --;
			Instantiate(bloodStain, transform.position, Quaternion.identity);
		}
	}
}
