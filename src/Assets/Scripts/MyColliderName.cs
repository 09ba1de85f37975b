using UnityEngine;

public class MyColliderName : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionStay(Collision other) 
	{
		print (other.gameObject);
		print ("COllidipong");
	}
}
