/*
 * CheckAds waits 0.1 s of real time and then reads the ShowAds PlayerPrefs int. If it is 0, it
 * shows thankYouPopup and hides parentPopup. It logs the result either way.
 */
using UnityEngine;
using System.Collections;

public class MyDonateGameplayButton : MonoBehaviour 
{
	public GameObject thankYouPopup;
	public GameObject parentPopup;

	public void CheckAds()
	{
		StartCoroutine("CheckPrefs");
	}
	
	private IEnumerator CheckPrefs()
	{
		// This wait uses realtimeSinceStartup, so it still ends while Time.timeScale is 0, where
		// WaitForSeconds would stall.
		yield return StartCoroutine(WaitForRealTime (0.1f)) ;
		// GetInt returns 0 for a missing key, so an unset ShowAds also leads to the thank-you
		// popup.
		if (PlayerPrefs.GetInt("ShowAds") == 0)
		{
			ThankYou();
			print("Thanks");
		}
		else
		{
			print("Something is wrong");
		}
	}	
	
	private IEnumerator WaitForRealTime(float delay)
	{
  		while(true) 
		{
    		float pauseEndTime = Time.realtimeSinceStartup + delay;
			
    		while(Time.realtimeSinceStartup < pauseEndTime)
			{
    			yield return 0;
			}
			
    		// The outer loop runs only once, because break leaves it after the inner wait
    		// finishes.
    		break;
  		}
	}
	
	private void ThankYou()
	{
		thankYouPopup.SetActive(true);
		parentPopup.SetActive(false);
	}
}
