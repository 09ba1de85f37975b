/*
 * Works like ZombieExploding, with three differences. It reads the cached search.target each frame
 * instead of running a search, and it compares squared distances to skip a square root. It also
 * records kills: a death by damage or by Detonate adds one to two PlayerPrefs counters, one for
 * all zombies and one for exploding zombies, and requests achievements as each counter passes its
 * thresholds.
 */
using UnityEngine;

using AxlPlay;
using CyneVik.Utils;

public class ZombieExplodingOptimized : MonoBehaviour 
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


	public GameObject returnedObject;
	MySearch search;
	public StateMachine<States> fsm;

	/// <summary>
	/// Latches on the first frame that health reaches zero, so the kill is counted once rather than
	/// every frame.
	/// </summary>
	bool dead = false;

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

	/// <summary>
	/// Reads the target MySearch already holds rather than calling its search; Chase_Update rereads
	/// it, so a lost target sends the zombie back to Idle.
	/// </summary>
	void Idle_Update () 
	{
		//Find target
		target = search.target;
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
		target = search.target;
		if (target == null) {
			fsm.ChangeState (States.Idle);
			agent.speed = 0;
			anim.SetBool ("seePlayer", false);
		} else {
			agent.SetDestination (target.transform.position);
			// distanceToPlayer holds a squared distance, so the threshold is squared too. With
			// attackDistance 2 the threshold is 4, and a target 1.5 away gives 2.25, which
			// triggers Attack.
			if (distanceToPlayer < attackDistance*attackDistance) {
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
		if (!dead && dmgHandler.CurrentHealth <= 0) {
			dead = true;
			int zombiesKilled = PlayerPrefs.GetInt ("zombies", 0);
			zombiesKilled++;
			PlayerPrefs.SetInt ("zombies", zombiesKilled);
			// Thresholds use >=, so each qualifying achievement is requested again on every later
			// kill, not only when the count first crosses it.
			if (zombiesKilled >= 50) {
				//Achievement 50 Zombie kill
				GpGames.UnlockAchievement(5);
			}
			if (zombiesKilled >= 200) {
				//Achievement 200 Zombie kill
				GpGames.UnlockAchievement(6);
			}
			if (zombiesKilled >= 500) {
				//Achievement 500 Zombie kill
				GpGames.UnlockAchievement(7);
			}
			if (zombiesKilled >= 1000) {
				//Achievement 1000 Zombie kill
				GpGames.UnlockAchievement(8);
			}
			int zombiesKilled2 = PlayerPrefs.GetInt ("explodingZombies", 0);
			zombiesKilled2++;
			PlayerPrefs.SetInt ("explodingZombies", zombiesKilled2);
			if (zombiesKilled2 >= 10) {
				//Achievement 10 Zombie kill
				GpGames.UnlockAchievement(12);
			}
			if (zombiesKilled2 >= 50) {
				//Achievement 50 Zombie kill
				GpGames.UnlockAchievement(13);
			}
			if (zombiesKilled2 >= 100) {
				//Achievement 100 Zombie kill
				GpGames.UnlockAchievement(14);
			}
			fsm.ChangeState (States.Die);
		}
		// The squared length avoids a square root. The 99999 sentinel stays above the squared
		// threshold for any attackDistance up to about 316 (316 squared is 99856).
		if (target != null)
			distanceToPlayer = (transform.position - target.transform.position).sqrMagnitude;
		else
			distanceToPlayer = 99999;
	}

	/// <summary>
	/// Counts the kill the same way as the death path in Update, then spawns the explosion prefab
	/// and destroys the zombie.
	/// </summary>
	public void Detonate()
	{
		int zombiesKilled = PlayerPrefs.GetInt ("zombies", 0);
		zombiesKilled++;
		PlayerPrefs.SetInt ("zombies", zombiesKilled);
		if (zombiesKilled >= 50) {
			//Achievement 50 Zombie kill
			GpGames.UnlockAchievement(5);
		}
		if (zombiesKilled >= 200) {
			//Achievement 200 Zombie kill
			GpGames.UnlockAchievement(6);
		}
		if (zombiesKilled >= 500) {
			//Achievement 500 Zombie kill
			GpGames.UnlockAchievement(7);
		}
		if (zombiesKilled >= 1000) {
			//Achievement 1000 Zombie kill
			GpGames.UnlockAchievement(8);
		}
		int zombiesKilled2 = PlayerPrefs.GetInt ("explodingZombies", 0);
		zombiesKilled2++;
		PlayerPrefs.SetInt ("explodingZombies", zombiesKilled2);
		if (zombiesKilled2 >= 10) {
			//Achievement 10 Zombie kill
			GpGames.UnlockAchievement(12);
		}
		if (zombiesKilled2 >= 50) {
			//Achievement 50 Zombie kill
			GpGames.UnlockAchievement(13);
		}
		if (zombiesKilled2 >= 100) {
			//Achievement 100 Zombie kill
			GpGames.UnlockAchievement(14);
		}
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
