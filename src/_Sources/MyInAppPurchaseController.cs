/*
 * Keeps three purchase buttons in step with two flags in CloudVariables.ImportantValues: BuyDog
 * sets slot 1 and BuyGuns sets slot 2. An owned button has its first child turned off, its second
 * child turned on and its IAPButton disabled. The combined button is marked owned only once both
 * flags are 1. Start applies the stored flags, and a coroutine applies them again every second, so
 * flags changed after Start still reach the buttons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Purchasing;
using CyneVik.Utils;

public class MyInAppPurchaseController : MonoBehaviour 
{
	public GameObject buttonDog;
	public GameObject buttonGuns;
	public GameObject buttonDogAndGuns;
	
	private void Start () 
	{
		CloudVariablesCheck();
		StartCoroutine("CheckSometimes");
	}
	
	private IEnumerator CheckSometimes()
	{
		// Runs until this object is deactivated or destroyed; there is no exit condition.
		while (true)
		{
			yield return new WaitForSeconds(1f);
			CloudVariablesCheck();
		}
	}
	
	public void BuyDog()
	{
		// The flag is written before GpGames.SaveData, so the saved data already includes it.
		CloudVariables.ImportantValues[1] = 1;
		GpGames.SaveData();
		
		buttonDog.transform.GetChild(0).gameObject.SetActive(false);
		buttonDog.transform.GetChild(1).gameObject.SetActive(true);
		buttonDog.GetComponent<IAPButton>().enabled = false;
		
		// The combined button is retired here only if guns are already owned. For example, buying
		// the dog after the guns retires both the dog button and the combined button.
		if (CloudVariables.ImportantValues[2] == 1)
		{
			buttonDogAndGuns.transform.GetChild(0).gameObject.SetActive(false);
			buttonDogAndGuns.transform.GetChild(1).gameObject.SetActive(true);
			buttonDogAndGuns.GetComponent<IAPButton>().enabled = false;
		}
	}
	
	public void BuyGuns()
	{
		CloudVariables.ImportantValues[2] = 1;
		GpGames.SaveData();
		
		buttonGuns.transform.GetChild(0).gameObject.SetActive(false);
		buttonGuns.transform.GetChild(1).gameObject.SetActive(true);
		buttonGuns.GetComponent<IAPButton>().enabled = false;
		
		// Mirrors BuyDog: the combined button goes once slot 1 is also 1.
		if (CloudVariables.ImportantValues[1] == 1)
		{
			buttonDogAndGuns.transform.GetChild(0).gameObject.SetActive(false);
			buttonDogAndGuns.transform.GetChild(1).gameObject.SetActive(true);
			buttonDogAndGuns.GetComponent<IAPButton>().enabled = false;
		}
	}
	
	public void BuyDogAndGuns()
	{
		// Calls BuyDog first, so when BuyGuns runs, slot 1 is already 1 and BuyGuns retires the
		// combined button.
		BuyDog();
		BuyGuns();
	}
	
	/// <summary>
	/// Only ever marks buttons as owned and never re-enables one, so clearing a flag does not
	/// restore its button.
	/// </summary>
	private void CloudVariablesCheck()
	{
		// The flags are compared with exactly 0 and 1. Any other value matches no branch and
		// leaves the buttons unchanged.
		if (CloudVariables.ImportantValues[1] == 1 && CloudVariables.ImportantValues[2] == 0)
		{
			buttonDog.transform.GetChild(0).gameObject.SetActive(false);
			buttonDog.transform.GetChild(1).gameObject.SetActive(true);
			buttonDog.GetComponent<IAPButton>().enabled = false;
		}
		else if (CloudVariables.ImportantValues[1] == 0 && CloudVariables.ImportantValues[2] == 1)
		{
			buttonGuns.transform.GetChild(0).gameObject.SetActive(false);
			buttonGuns.transform.GetChild(1).gameObject.SetActive(true);
			buttonGuns.GetComponent<IAPButton>().enabled = false;
		}
		else if (CloudVariables.ImportantValues[1] == 1 && CloudVariables.ImportantValues[2] == 1)
		{
			// With both owned, all three buttons show as owned and all three IAPButtons are
			// disabled.
			buttonDog.transform.GetChild(0).gameObject.SetActive(false);
			buttonDog.transform.GetChild(1).gameObject.SetActive(true);

			buttonGuns.transform.GetChild(0).gameObject.SetActive(false);
			buttonGuns.transform.GetChild(1).gameObject.SetActive(true);

			buttonDogAndGuns.transform.GetChild(0).gameObject.SetActive(false);
			buttonDogAndGuns.transform.GetChild(1).gameObject.SetActive(true);
			
			buttonDog.GetComponent<IAPButton>().enabled = false;
			buttonGuns.GetComponent<IAPButton>().enabled = false;
			buttonDogAndGuns.GetComponent<IAPButton>().enabled = false;
		}
	}
}
