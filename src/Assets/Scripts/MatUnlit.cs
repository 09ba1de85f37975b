using UnityEngine;

public class MatUnlit : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		
	}
}
