/*
 * Toggles assisted targeting on the tagged crosshair when clicked. The choice is stored in
 * PlayerPrefs under AutoAim and mirrored by a checkmark child.
 */
using UnityEngine;

public class MyAutoAimToggle : MonoBehaviour {

	private vp_UICrosshair crosshair;
	private GameObject checkmark;

	// Use this for initialization
	void Start () {
		checkmark = transform.GetChild(1).gameObject;
		// A missing key reads as 0, so auto-aim starts off. The crosshair is already set because
		// OnEnable runs before Start.
		SetAutoAim(PlayerPrefs.GetInt("AutoAim"));
	}

	void OnEnable()
	{
		crosshair = GameObject.FindGameObjectWithTag("Crosshair").GetComponent<vp_UICrosshair>();
	}
	
	void OnMouseDown()
	{
		int val = PlayerPrefs.GetInt("AutoAim");
		if(val == 0)
		{
			PlayerPrefs.SetInt("AutoAim", 1);
			SetAutoAim(1);
		}
		else
		{
			PlayerPrefs.SetInt("AutoAim", 0);
			SetAutoAim(0);
		}
	}

	/// <summary>
	/// Values other than 0 or 1 change nothing.
	/// </summary>
	public void SetAutoAim(int value)
	{
		if(value == 0)
		{
			crosshair.AssistedTargeting = false;
			checkmark.SetActive(false);
		}
		else if (value == 1)
		{
			crosshair.AssistedTargeting = true;
			checkmark.SetActive(true);
		}
	}
}
