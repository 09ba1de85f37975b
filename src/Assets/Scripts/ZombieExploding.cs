/*
 * Runs a simpler zombie that looks for a target while Idle, chases it on the NavMesh and stops to
 * attack once within attackDistance. The per-state methods belong to fsm, and Update keeps
 * distanceToPlayer current. Health at or below zero sends it to Die, and Detonate spawns the
 * explosion prefab at the zombie's position and removes it.
 */
using UnityEngine;

using AxlPlay;

public class ZombieExploding : MonoBehaviour 
{
	public enum States{Idle,Chase,Attack,Die,Decay}

	public float chaseSpeed;

	public float attackDistance;
	float distanceToPlayer;

	GameObject target;
	NavMeshAgent agent;
	Animator anim;
	vp_DamageHandler dmgHandler;
	public GameObject explosion;

	BoxCollider[] boxes;

	public GameObject returnedObject;
	MySearch search;
	public StateMachine<States> fsm;

	void Awake()
	{
		search = GetComponentInChildren<MySearch>();
		agent = GetComponent<NavMeshAgent> ();
		anim = GetComponent<Animator> ();
		dmgHandler = GetComponent<vp_DamageHandler> ();
		fsm = StateMachine<States>.Initialize (this, States.Idle);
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
			// The chase speed is set after the state change; Attack_Exit restores it whenever the
			// zombie resumes chasing.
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
			// Here distanceToPlayer is a true distance, so it is compared directly with
			// attackDistance.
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

	void Update()
	{
		if (dmgHandler.CurrentHealth <= 0) {
			fsm.ChangeState (States.Die);
		}
		if (target != null)
			distanceToPlayer = Vector3.Distance (transform.position, target.transform.position);
		else
			distanceToPlayer = 99999;
	}

	public void Detonate()
	{
		Instantiate (explosion, transform.position, Quaternion.identity);
		Destroy (gameObject);
	}

	public void EndAttack()
	{
	}

	void Bite()
	{
	}
}
