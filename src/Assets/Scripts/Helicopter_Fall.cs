using UnityEngine;

public class Helicopter_Fall : MonoBehaviour {
	
	void OnCollisionEnter () {
		gameObject.AddComponent<Rigidbody>();
	}
	
	// // // Когда объект ударится об землю,
	// добавляем Physics Component - Rigidbody
}
