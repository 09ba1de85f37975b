/*
 * Plays the AudioSource on this object or its nearest parent whenever this object's collider is
 * clicked.
 */
using UnityEngine;

public class MyButtonClick : MonoBehaviour 
{
	private AudioSource source;
	
	private void Start () 
	{
		source = GetComponentInParent<AudioSource>();
	}
	
	private void OnMouseDown()
	{
		source.Play();
	}
}
