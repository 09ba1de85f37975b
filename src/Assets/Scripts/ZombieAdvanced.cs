/*
 * Runs one zombie's AI as a state machine over States. Awake rolls its walk style and chase speed,
 * and picks a starting state from the eater and crawler flags. The per-state Enter, Update and
 * Exit methods then move it through searching, crawling, getting up, chasing and attacking, using
 * the target from the MySearch child and the distanceToPlayer that Update refreshes each frame.
 * Health from vp_DamageHandler sends the zombie into Die, where its body is ragdolled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using AxlPlay;

public class ZombieAdvanced : MonoBehaviour 
{
	/// <summary>
	/// Order matters: Update only forces Die while the current state sorts before Die, so Die,
	/// Decay and Delete must stay last.
	/// </summary>
	public enum States{Lay,Eat, Crawl,GetUp,Idle,Chase,Attack,Die,Decay,Delete}
	public bool eater;
	public bool crawler;
	public bool fast;
	public bool grunt;


	public float crawlDistanceMin,crawlDistanceMax;
	float crawlDistance;

	public float chaseSpeedMin,chaseSpeedMax;
	float chaseSpeed;
	public float alertDistance;
	public float attackDistance;
	float distanceToPlayer;

	GameObject target;
	NavMeshAgent agent;
	Animator anim;
	vp_Shooter shooter;
	vp_DamageHandler dmgHandler;

	float agentDefSpeed;

	float impactEndTime;
	Rigidbody impactTarget;
	Vector3 impact;

	Rigidbody[] rigidBodies;
	BoxCollider[] boxes;

	public GameObject returnedObject;

	MySearch search;

	public StateMachine<States> fsm;


	void Awake()
	{
		search = GetComponentInChildren<MySearch>();

		crawlDistance = Random.Range (crawlDistanceMin, crawlDistanceMax);

		agent = GetComponent<NavMeshAgent> ();
		anim = GetComponent<Animator> ();
		anim.SetInteger ("attackNum", Random.Range (1, 5));

		shooter = GetComponentInChildren<vp_Shooter> ();
		dmgHandler = GetComponent<vp_DamageHandler> ();

		rigidBodies = GetComponentsInChildren<Rigidbody> ();
		boxes = GetComponentsInChildren<BoxCollider> ();

		// Random.Range with ints excludes the upper bound, so this gives 1 or 2; fast forces 3,
		// and the switch maps 1, 2 and 3 to chase speeds 2, 0.7 and 5.
		int walkNum = Random.Range (1, 3);
		if (fast == true)
			walkNum = 3;
		anim.SetInteger ("walkNum",walkNum);

		switch(walkNum){
		case 1:
			chaseSpeed = 2;
			break;
		case 2:
			chaseSpeed = 0.7f;
			break;
		case 3:
			chaseSpeed = 5;
			break;
		}

		anim.SetBool ("crawler", crawler);
		anim.SetBool ("eater", eater);
		agentDefSpeed = agent.speed;

		// An eater starts in Eat even if crawler is also set; only a pure crawler starts in Lay.
		if (crawler == false && eater == false) {
			fsm = StateMachine<States>.Initialize (this, States.Idle);
		} else if (eater == true) {
			fsm = StateMachine<States>.Initialize (this, States.Eat);
			anim.SetBool ("eater",true);
		} else {
			fsm = StateMachine<States>.Initialize (this, States.Lay);
		}
	}

	void Eat_Update()
	{
		//Find target
		target = search.goSearch ();
		if (target != null) {
			fsm.ChangeState (States.Idle);
			anim.SetBool ("eater",false);
		}
	}

	void Lay_Enter()
	{
		anim.speed = 0;
	}

	void Lay_Update()
	{
		//Find target
		target = search.goSearch();
		if (target != null) {
			fsm.ChangeState (States.Crawl);
		}

	}

	void Lay_Exit()
	{
		anim.speed = 1;
	}

	void Crawl_Update()
	{
		agent.SetDestination (target.transform.position);
		// Spends the crawl budget by the distance covered this frame. For example, a budget of 6
		// at 1.5 units per second lasts about 4 seconds, unless the target comes within
		// attackDistance + 2 first.
		crawlDistance -= agent.velocity.magnitude * Time.deltaTime;

		if (crawlDistance <= 0 || distanceToPlayer <= attackDistance + 2) {
			fsm.ChangeState (States.GetUp);
		}
	}

	void Crawl_Exit()
	{
		agent.speed = 0;
		anim.SetBool ("getUp", true);
	}

	void GetUp_Exit()
	{
		agent.speed = agentDefSpeed;
	}

	/// <summary>
	/// Nothing in this class leaves GetUp except this call or the death check, so the zombie stays
	/// in GetUp until this is invoked.
	/// </summary>
	public void Goto_Idle()
	{
		fsm.ChangeState (States.Idle);
	}

	void Idle_Enter()
	{
		anim.SetBool ("canAttack", false);
	}
		
	void Idle_Update () 
	{
		//Find target
		target = search.goSearch();
		if (target != null) {
			anim.SetBool ("seePlayer", true);
			fsm.ChangeState (States.Chase);
			agent.speed = chaseSpeed;
		}
	}

	void Chase_Enter()
	{

	}
	void Chase_Update ()
	{
		if (target == null) {
			fsm.ChangeState (States.Idle);
			agent.speed = 0;
			anim.SetBool ("seePlayer", false);
		} else {
			agent.SetDestination (target.transform.position);
			if (distanceToPlayer < attackDistance) {
				agent.speed = 0;
				fsm.ChangeState (States.Attack);
				anim.SetBool ("canAttack", true);
			}
		}
	}

	void Chase_Exit()
	{

	}

	void Attack_Enter()
	{
		agent.speed = 0;
	}

	void Attack_Exit()
	{
		agent.speed = chaseSpeed;
	}

	void Attack_Update()
	{
		if (target == null) {
			anim.SetBool ("canAttack", false);
			// Rerolls the attack animation (1 to 4) before going back to Chase, so the next attack
			// can differ.
			anim.SetInteger ("attackNum",Random.Range(1,5));
			fsm.ChangeState (States.Chase);
			return;
		}
		if (distanceToPlayer > attackDistance) {
			anim.SetBool ("canAttack", false);
			anim.SetInteger ("attackNum",Random.Range(1,5));
			fsm.ChangeState (States.Chase);
		} else {
			Vector3 targetPos = new Vector3 (target.transform.position.x, transform.position.y, target.transform.position.z);
			Quaternion targetRot = Quaternion.LookRotation (targetPos - transform.position);
			transform.rotation = Quaternion.Slerp (transform.rotation, targetRot, Time.deltaTime * 4);
		}
	}

	void Update()
	{
		if (dmgHandler.CurrentHealth <= 0 && fsm.State < States.Die) {
			fsm.ChangeState (States.Die);
		}
		// With no target the distance becomes 99999, so no distance test passes.
		if (target != null)
			distanceToPlayer = Vector3.Distance (transform.position, target.transform.position);
		else
			distanceToPlayer = 99999;
	}

	void Die_Enter()
	{
		GetComponent<BoxCollider> ().enabled = false;
		ShootImpact ();
		agent.enabled = false;
	}



	void Die_Update()
	{
		if (Time.time < impactEndTime) {
			impactTarget.AddForce (impact, ForceMode.VelocityChange);
		} else {
			fsm.ChangeState (States.Decay);
		}

	}

	/// <summary>
	/// Because this is an IEnumerator, the 5-second wait only happens if it is run as a coroutine.
	/// After the wait, the limb colliders are switched off and heavy drag slows every body part.
	/// </summary>
	IEnumerator Die_Exit()
	{
		yield return new WaitForSeconds (5);
		foreach (BoxCollider bx in boxes) {
			bx.enabled = false;
		}
		foreach (Rigidbody rb in rigidBodies) {
			rb.drag = 15;
		}
	}

	void ShootImpact()
	{
		RagdollHelper rh = GetComponent<RagdollHelper> ();
		if (rh != null)
			rh.ragdolled = true;
	}
	public void DeathByExplosion()
	{
		dmgHandler.CurrentHealth = 0;
		ShootImpact ();
		GetComponent<BoxCollider> ().enabled = false;
		// Unlike Die_Enter, this also disables the Animator; the change to Die then runs
		// Die_Enter, which repeats the ragdoll and collider steps.
		anim.enabled = false;
		agent.enabled = false;
		fsm.ChangeState (States.Die);
	}

	public void MeleeAttack()
	{

		shooter.TryFire();
		anim.SetInteger ("attackNum", Random.Range (1, 5));
	}

	public void EndAttack()
	{
	}

	void Bite()
	{
	}
}
