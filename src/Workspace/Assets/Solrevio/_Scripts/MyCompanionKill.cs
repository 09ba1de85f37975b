/*
 * When the player enters this trigger, it sets the health of the team member that is not selected
 * to zero. Two seconds later it sends that member Die and removes this component. The team data
 * comes from the TeamSwitchAdvanced on the object tagged TeamSwitch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MyCompanionKill : MonoBehaviour 
{
	private TeamSwitchAdvanced team;
	private int toKill;
	private GameObject victim;
	
	private void Start () 
	{
		team = GameObject.FindGameObjectWithTag("TeamSwitch").GetComponent<TeamSwitchAdvanced>();
	}
	
	private void OnTriggerEnter (Collider other) 
	{
		if (other.gameObject.tag == "Player")
		{
			// Chooses the other slot of a two-slot team: num 0 picks slot 1, and any other num
			// picks slot 0.
			if (team.num == 0)
			{
				toKill = 1;
			}
			else
			{
				toKill = 0;
			}
			
			victim = team.team[toKill];
			
			// An empty slot does nothing and leaves the trigger armed.
			if (victim != null)
			{
				victim.GetComponent<vp_DamageHandler>().CurrentHealth = 0;
				StartCoroutine("Kill");
			}
		}
	}
	
	private IEnumerator Kill()
	{
		yield return new WaitForSeconds(2f);
		if (victim != null)
		{
			victim.gameObject.SendMessage("Die");
		}
		// Destroy(this) removes only this script, so the trigger does not fire again afterwards.
		Destroy(this);
	}
}
