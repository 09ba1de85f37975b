/*
 * Free-fly keyboard control. W/S, A/D and Q/E move the object 5 units per second along its own
 * forward, right and up axes, and the arrow keys turn it 50 degrees per second.
 */
using UnityEngine;

public class move : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKey(KeyCode.W)) 
		{
			// TransformDirection converts the local offset to world space, so movement follows the
			// current facing.
			transform.position += transform.TransformDirection(new Vector3(0,0,5 * Time.deltaTime));
		}
		
		if (Input.GetKey(KeyCode.S)) 
		{
			transform.position -= transform.TransformDirection(new Vector3(0,0,5 * Time.deltaTime));
		}
		
		if (Input.GetKey(KeyCode.Q)) 
		{
			transform.position += transform.TransformDirection(new Vector3(0, 5 * Time.deltaTime, 0));
		}
		
		if (Input.GetKey(KeyCode.E)) 
		{
			transform.position -= transform.TransformDirection(new Vector3(0, 5 * Time.deltaTime,0));
		}
		
		if (Input.GetKey(KeyCode.A)) 
		{
			transform.position -= transform.TransformDirection(new Vector3(5 * Time.deltaTime,0,0));
		}
		
		if (Input.GetKey(KeyCode.D)) 
		{
			transform.position += transform.TransformDirection(new Vector3(5 * Time.deltaTime,0,0));
		}
		
		if (Input.GetKey(KeyCode.LeftArrow)) 

		{
			transform.Rotate(transform.TransformDirection(new Vector3(0, -50 * Time.deltaTime, 0)));
		}
		if (Input.GetKey(KeyCode.RightArrow)) 
		{
			transform.Rotate(transform.TransformDirection(new Vector3(0, 50 * Time.deltaTime,0)));
		}
		
		if (Input.GetKey(KeyCode.UpArrow)) 
		{
			// Up and down arrows pitch around the local x axis.
			transform.Rotate(new Vector3(50 * Time.deltaTime, 0, 0));
		}
		
		if (Input.GetKey(KeyCode.DownArrow)) 
		{
			transform.Rotate(new Vector3(-50 * Time.deltaTime, 0,0));
		}
	}
}
