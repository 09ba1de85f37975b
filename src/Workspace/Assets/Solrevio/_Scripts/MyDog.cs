/*
 * Controls a companion dog with four states, using handlers named after each state. Idle and
 * Follow switch to Seek as soon as the child MySearch reports a target. Idle switches to Follow
 * when the player is at least distanceFollow away, and Follow returns to Idle inside
 * distanceUnfollow. Seek sends the NavMeshAgent to the enemy and switches to Attack within
 * distanceAttack. Attack turns toward the enemy and picks up MySearch's next target once the
 * current one has no health left. Update refreshes distanceToPlayer every frame.
 */
using UnityEngine;
using System.Collections;
using AxlPlay;
using System.Collections.Generic;

public class MyDog : MonoBehaviour 
{
	public enum States 
	{
		Idle,
		Follow,
		Seek,
		Attack
	}
	/// <summary>
	/// Squared distance to the player, updated in Update and compared against squared thresholds.
	/// </summary>
	private float distanceToPlayer;
	/// <summary>
	/// Also a squared distance, compared against distanceAttack squared.
	/// </summary>
	public float distanceToEnemy;
	public float distanceFollow;
	public float distanceUnfollow;
	public float distanceAttack;
	private float agentDefaultSpeed;
	
	public GameObject player;
	private Animator anim;
	private NavMeshAgent agent;
	private MySearch search;
	public GameObject enemy;
	private vp_DamageHandler hpCheckScript;
	private vp_Shooter shooter;
	/// <summary>
	/// Reset to false when entering Attack. Attack can fall back to Seek only after OneHitTrue has
	/// set it.
	/// </summary>
	private bool oneHit;
	
	public AudioClip[] attackSounds;
	public AudioClip[] idleSounds;
	private AudioSource audio;
	
	public StateMachine<States> fsm;
	
	
	private void Start () 
	{
		player = GameObject.FindGameObjectWithTag("Player");
		anim = GetComponent<Animator>();
		agent = GetComponent<NavMeshAgent> ();
		shooter = GetComponentInChildren<vp_Shooter>();
		search = GetComponentInChildren<MySearch>();
		agentDefaultSpeed = agent.speed;
		audio = GetComponent<AudioSource>();
		
		fsm = StateMachine<States>.Initialize(this, States.Idle);
	}
	
	private void MakeSound(AudioClip[] clips)
	{
		// With int bounds, the upper bound is excluded, so every clip can be picked. The array
		// must not be empty.
		int i = Random.Range(0, clips.Length);
		audio.clip = clips[i];
		audio.Play();
	}
	
	//Idle
	private void Idle_Enter()
	{
		StartCoroutine("Bark");
	}
	private void Idle_Exit()
	{
		StopCoroutine("Bark");
	}
	private IEnumerator Bark()
	{
		// Waits a random 3 to 9 whole seconds between barks. Bark restarts itself, so it keeps
		// running until Idle_Exit stops it by name.
		int t = Random.Range(3, 10);
		yield return new WaitForSeconds(t);
		MakeSound(idleSounds);
		StartCoroutine("Bark");
	}
	private void Idle_Update()
	{
		enemy = search.target;
		if (enemy != null)
		{
			fsm.ChangeState(States.Seek);
		}
		else
		{
			// Both sides are squared. For example, distanceFollow 5 switches to Follow once the
			// squared distance reaches 25, which is 5 units.
			if (distanceToPlayer >= (distanceFollow * distanceFollow))
			{
				fsm.ChangeState(States.Follow);
			}
		}
	}
	//Idle___________________________________
	
	
	//Seek
	private void Seek_Enter()
	{
		agent.Resume();
		anim.SetBool ("move", true);
		// Health comes from the vp_DamageHandler on the enemy or its nearest ancestor that has
		// one.
		hpCheckScript = enemy.GetComponentInParent<vp_DamageHandler>();
	}
	private void Seek_Update()
	{
		if (search.target == null)
		{
			fsm.ChangeState(States.Idle);
		}
		// The chase continues only while that handler exists and reports health above 0.
		if (hpCheckScript != null && hpCheckScript.CurrentHealth > 0)
		{
			agent.SetDestination(enemy.transform.position);
			distanceToEnemy = (transform.position - enemy.transform.position).sqrMagnitude;
			// For example, distanceAttack 2 switches to Attack once the squared distance is 4 or
			// less.
			if (distanceToEnemy <= distanceAttack * distanceAttack)
			{
				fsm.ChangeState(States.Attack);
			}
		}
		else
		{
			fsm.ChangeState(States.Idle);
		}
	}
	private void Seek_Exit()
	{
		agent.Stop();
		anim.SetBool ("move", false);
	}
	//Seek__________________________________
	
	
	//Attack
	private void Attack_Enter()
	{
		anim.SetBool("attack", true);
		oneHit = false;
	}
	public void OneHitTrue()
	{
		oneHit = true;
	}
	private void Attack_Update()
	{
		if (search.target == null)
		{
			fsm.ChangeState(States.Idle);
		}
		if (hpCheckScript != null && hpCheckScript.CurrentHealth > 0)
		{
			distanceToEnemy = (transform.position - enemy.transform.position).sqrMagnitude;
			// Leaving range alone does not end Attack; oneHit must have been set first.
			if (oneHit && distanceToEnemy > distanceAttack * distanceAttack)
			{
				fsm.ChangeState(States.Seek);
			}
			
			// Uses the dog's own height, so the turn stays horizontal.
			Vector3 target = new Vector3(enemy.transform.position.x, transform.position.y, enemy.transform.position.z);
			Quaternion lookAt = Quaternion.LookRotation(target  - transform.position);
			// Each frame covers a share of the remaining angle equal to 3 × deltaTime, so the turn
			// slows as it lines up.
			transform.rotation = Quaternion.Slerp(transform.rotation, lookAt, Time.deltaTime * 3f);
		}
		else //новый враг
		{
			enemy = search.target;
			if (enemy != null) //Если есть
			{
				hpCheckScript = enemy.GetComponentInParent<vp_DamageHandler>();
				distanceToEnemy = (transform.position - enemy.transform.position).sqrMagnitude;
				if (distanceToEnemy <= distanceAttack * distanceAttack) //Атака, если близко
				{
					fsm.ChangeState(States.Attack);
				}
				else //Бежит к нему, есть близко враг
				{
					fsm.ChangeState(States.Seek);
				}
			}
			else //Свободен
			{
				fsm.ChangeState(States.Idle);
			}
		}
	}
	private void Attack_Exit()
	{
		anim.SetBool("attack", false);
		anim.applyRootMotion = false;
	}
	//Attack________________________________
	
	
	//Follow
	private void Follow_Enter()
	{
		// player is null if no object tagged Player existed at Start.
		if (player != null)
		{
			agent.SetDestination(player.transform.position);
		}
		agent.Resume();
		anim.SetBool ("move", true);
	}
	private void Follow_Update()
	{
		enemy = search.target;
		if (enemy != null)
		{
			fsm.ChangeState(States.Seek);
		}
		else
		{
			if (player != null)
			{
				agent.SetDestination(player.transform.position);
			}
			// When distanceUnfollow is smaller than distanceFollow, the gap between the two stops
			// the dog from flipping between states. For example, with follow at 5 and unfollow at
			// 2, it keeps closing in until it is within 2 units.
			if (distanceToPlayer < (distanceUnfollow * distanceUnfollow))
			{
				fsm.ChangeState(States.Idle);
			}
		}
	}
	private void Follow_Exit()
	{
		agent.Stop();
		anim.SetBool("move", false);
	}
	//Follow________________________________
	
	
	public void Attack()
	{
		// Random.value lies in 0 to 1, so about a third of calls play a sound, while every call
		// tries to fire.
		float rand = Random.value;
		
		if (rand <= 0.33f)
		{
			MakeSound(attackSounds);
		}
		
		shooter.TryFire();
	}
	
	private void Update () 
	{
		if (player != null)
		{
			distanceToPlayer = (transform.position - player.transform.position).sqrMagnitude;
		}
		else
		{
			// 99999 is larger than distanceFollow squared for any distanceFollow up to about 316,
			// so Idle moves to Follow, where the null checks skip pathing.
			distanceToPlayer = 99999;
		}
	}	
}
