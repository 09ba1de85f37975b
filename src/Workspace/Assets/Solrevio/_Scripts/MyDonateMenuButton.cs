/*
 * CheckAds waits 0.1 s of real time, then checks the ShowAds PlayerPrefs int. If it is 0, it shows
 * the thank-you object and hides both the donate popup and the dog icon; otherwise nothing
 * changes.
 */
using UnityEngine;
using System.Collections;

public class MyDonateMenuButton : MonoBehaviour 
{
	public GameObject dogIcon;
	public GameObject thankYou;
	public GameObject donatePopup;

	public void CheckAds()
	{
		StartCoroutine("CheckPrefs");
	}
	
	private IEnumerator CheckPrefs()
	{
		yield return StartCoroutine(WaitForRealTime (0.1f)) ;
		// A missing ShowAds key reads as 0 and also counts, because GetInt defaults to 0.
		if (PlayerPrefs.GetInt("ShowAds") == 0)
		{
			ThankYou();
			print("Thanks");
		}
	}	
	
	private IEnumerator WaitForRealTime(float delay)
	{
  		while(true) 
		{
    		float pauseEndTime = Time.realtimeSinceStartup + delay;
			
    		// Polls every frame against realtimeSinceStartup, which keeps counting when timeScale
    		// is 0.
    		while(Time.realtimeSinceStartup < pauseEndTime)
			{
    			yield return 0;
			}
			
    		break;
  		}
	}
	
	private void ThankYou()
	{
		thankYou.SetActive(true);
		donatePopup.SetActive(false);
		// The dog icon is hidden here as well as the popup.
		dogIcon.SetActive(false);
	}
}
