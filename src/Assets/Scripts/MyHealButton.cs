/*
 * A heal button that stays hidden and unclickable until Activate is called. Once shown, it calls
 * Heal on the player on a mouse click, or when a second finger touches it while another touch is
 * held.
 */
using UnityEngine;

public class MyHealButton : MonoBehaviour {

	private BoxCollider box;
	private Camera uiCamera;
	private SpriteRenderer spr;
    public bool active = false;

	void Start()
	{
		box = GetComponent<BoxCollider>();
		spr = GetComponent<SpriteRenderer>();
		box.enabled = false;
		spr.enabled = false;
		uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
	}

	public void Activate()
	{
		box.enabled = true;
		spr.enabled = true;
        active = true;
	}

	public void Deactivate()
	{
		box.enabled = false;
		spr.enabled = false;
        active = false;
	}
	
	void OnMouseDown () 
	{
		My_FPPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<My_FPPlayer>();
		player.Heal();
	}
	
	void Update() 
	{
		// Only the second touch is tested, with a ray cast from the UI camera; a single tap goes
		// through OnMouseDown.
		if (Input.touchCount == 2 && Input.GetTouch(1).phase == TouchPhase.Began)
		{
			Ray touchRay = uiCamera.ScreenPointToRay(Input.GetTouch(1).position);
			RaycastHit hit;
			// Once Deactivate disables the BoxCollider, the ray cannot hit this object, so the
			// touch path is inactive too.
			if (Physics.Raycast (touchRay, out hit ) && hit.transform.gameObject == gameObject)
			{
				My_FPPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<My_FPPlayer>();
				player.Heal();	
			}	
		}
	}
}
