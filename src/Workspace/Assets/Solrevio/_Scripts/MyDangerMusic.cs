/*
 * Drives danger music with a state machine over States, using handler methods named after each
 * state. Idle checks about once per second for colliders on enemyLayer within sphereRadius. If it
 * finds any, In plays a random intro clip. After that, Main and ResetMain alternate: ResetMain
 * checks again and either goes back to Main or moves on to Out, which plays a random outro and
 * returns to Idle. With followPlayer set, Update keeps this object on the selected controller, so
 * the check is centred there.
 */
using UnityEngine;
using AxlPlay;
using System.Collections.Generic;
using System.Collections;

public class MyDangerMusic : MonoBehaviour 
{
	private AudioSource source;
	/// <summary>
	/// Holds the length of the current wait, reused by the In, Main and Out coroutines.
	/// </summary>
	private float waitTime;
	
	public AudioClip[] inLoops;
	public AudioClip[] mainLoops;
	public AudioClip[] outLoops;
	
	/// <summary>
	/// The main-loop index played last, used to avoid playing the same loop twice in a row.
	/// </summary>
	private int prevClip;
	
	public LayerMask enemyLayer;
	public float sphereRadius = 20f;
	
	public bool followPlayer;
	public TeamSwitchAdvanced team;
	private Vector3 NewPosition;
	
	public string stateName;
	public StateMachine<States> fsm;
	public enum States
	{
		Idle,
		IdleReset,
		In,
		Main,
		ResetMain,
		Check,
		Out
	}
	
	private void Start () 
	{
		fsm = StateMachine<States>.Initialize(this, States.Idle);
		source = GetComponent<AudioSource>();
		
		// GetInt returns 0 for a missing key, so an unset MusicGameplay also disables the
		// component.
		if (PlayerPrefs.GetInt("MusicGameplay") == 0)
		{
			enabled = false;
		}
	}
	
	//Idle
	private IEnumerator Idle_Enter()
	{
		// This one-second wait sets the idle polling rate.
		yield return new WaitForSeconds(1f);
		fsm.ChangeState(States.IdleReset);
	}
	private void IdleReset_Update()
	{
		// CheckSphere only reports whether any collider on enemyLayer overlaps the sphere, not how
		// many.
		bool Spotted = Physics.CheckSphere(transform.position, sphereRadius, enemyLayer);
        if(Spotted == false)
		{
			fsm.ChangeState(States.Idle);
		}
		else
		{
			fsm.ChangeState(States.In);
		}
	}
	//Idle____________________________
	
	
	//Unusual Update (followTeam)
	private void Update()
	{
		// A public text copy of the current state, refreshed every frame.
		stateName = fsm.State.ToString();
		if (followPlayer)
		{
			// controllers is indexed by team.num, so the entry for the selected index must exist.
			NewPosition = team.controllers[team.num].transform.position;
			transform.position = NewPosition;
		}
	}
	//Update__________________________
	

	//In
	private IEnumerator In_Enter()
	{
		AudioClip inClip = inLoops[Random.Range(0, inLoops.Length)];
		source.clip = inClip;
		source.Play();
		// loop is turned on here and only turned off again in Out_Exit.
		source.loop = true;
		
		waitTime = inClip.length;
		yield return new WaitForSeconds(waitTime);
		fsm.ChangeState(States.Main);
	}
	
	//Main
	private IEnumerator Main_Enter()
	{
		source.clip = GetMainLoop();
		source.Play();
		
		// Stops 0.05 s before the clip ends. For example, a 4 s loop waits 3.95 s.
		waitTime = source.clip.length - 0.05f;
		yield return new WaitForSeconds(waitTime);
	}
	
	private void Main_Update()
	{		
		fsm.ChangeState(States.ResetMain);
	}
	
	private void ResetMain_Update()
	{
		bool Spotted = Physics.CheckSphere(transform.position, sphereRadius, enemyLayer);
        if(Spotted == false)
		{
			fsm.ChangeState(States.Out);
		}
		else
		{
			fsm.ChangeState(States.Main);
		}
	}
	
	private AudioClip GetMainLoop()
	{
		AudioClip returnClip;
		// With int bounds, the upper bound is excluded, so ran falls in 0 to Length − 1.
		int ran = Random.Range(0, mainLoops.Length);
		
		// Rolls again, recursively, when ran matches the last index, unless there is only one
		// loop. prevClip starts at 0, so the first pick also avoids index 0 when there are several
		// loops.
		if (ran == prevClip && mainLoops.Length > 1)
		{
			returnClip = GetMainLoop();
		}
		else
		{
			prevClip = ran;
			returnClip = mainLoops[prevClip];
		}
		
		return returnClip;
	}
	//Main__________________________
	

	//Out
	private IEnumerator Out_Enter()
	{
		AudioClip outClip = outLoops[Random.Range(0, outLoops.Length)];
		source.clip = outClip;
		source.Play();
		// Stops 0.1 s before the outro ends. For example, a 3 s outro waits 2.9 s.
		waitTime = outClip.length - 0.1f;
		
		yield return new WaitForSeconds(waitTime);
		fsm.ChangeState(States.Idle);
	}
	public void Out_Exit()
	{
		// Undoes the looping set in In_Enter and silences the source as the state leaves Out.
		source.loop = false;
		source.Stop();
	}
	//Out__________________________
}
