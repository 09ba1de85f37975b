/*
 * Spins a child saw without stopping and moves it back and forth along local X. After startDelay,
 * RightStay and LeftStay take turns starting each other, and each one sets a target 5.4 units
 * right or left of where the saw is now. Update rotates the saw and moves it toward the latest
 * target at sawSpeed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MyBuzzSaw : MonoBehaviour 
{
	public float startDelay;
	public float sawSpeed;
	private float sawRotation = 400f;
	private float switchSideDelay;
	
	private Transform saw;
	private Vector3 targetPos;
	
	private void Awake () 
	{
		// This is the time needed to cover the 5.4-unit stroke. For example, sawSpeed 2.7 gives 2
		// seconds per side, and sawSpeed 0 gives an infinite wait.
		switchSideDelay = 5.4f/sawSpeed;
		saw = transform.GetChild(0);

		// The saw holds still until StartDelay sets the first real target.
		targetPos = saw.localPosition;
		StartCoroutine("StartDelay");
	}
	
	private IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(startDelay);
		StartCoroutine("RightStay");
		// RightStay waits first, so this first rightward target is already in place before any
		// switch happens.
		targetPos = saw.localPosition + new Vector3(5.4f, 0, 0);
	}
	
	private IEnumerator RightStay()
	{
		yield return new WaitForSeconds(switchSideDelay);
		targetPos = saw.localPosition + new Vector3(-5.4f, 0, 0);
		StartCoroutine("LeftStay");
	}
	
	private IEnumerator LeftStay()
	{
		yield return new WaitForSeconds(switchSideDelay);
		targetPos = saw.localPosition + new Vector3(5.4f, 0, 0);
		StartCoroutine("RightStay");
	}
	
	private void Update () 
	{
		saw.Rotate(0, 0, sawRotation * Time.deltaTime);
		// MoveTowards stops exactly on the target and never overshoots it.
		saw.localPosition = Vector3.MoveTowards(saw.localPosition, targetPos, sawSpeed * Time.deltaTime);
	}
}
