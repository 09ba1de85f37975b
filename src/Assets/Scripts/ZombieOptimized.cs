/*
 * Drives one zombie through a StateMachine<States> that Awake creates, with the start state chosen
 * from the eater and crawler flags. Methods named after a state plus _Enter, _Update or _Exit read
 * the target from the child MySearch (or the bait object), steer the NavMeshAgent and set Animator
 * parameters to move between lying, crawling, idling, chasing and attacking. Update refreshes the
 * squared distance to the target that those handlers compare against, and it forces Die once
 * vp_DamageHandler health reaches zero. Die_Enter records kill counts in PlayerPrefs, unlocks
 * GpGames achievements at thresholds, and strips navigation, search and colliders from the body.
 */
using System;
using UnityEngine;
using System.Collections;
using AxlPlay;
using CyneVik.Utils;

	public class ZombieOptimized : MonoBehaviour
	{
		public bool eater;
		public bool crawler;
		public bool fast;
		public bool grunt;
		public bool exploding;
		public float crawlDistanceMin;
		public float crawlDistanceMax;
		
		/// <summary>
		/// Remaining distance to crawl before getting up. Awake rolls it once between
		/// crawlDistanceMin and crawlDistanceMax, and Crawl_Update reduces it by the distance
		/// travelled.
		/// </summary>
		float crawlDistance;
		public float crawlAlertOffset;
		
		public float chaseSpeedMin;
		
		public float chaseSpeedMax;
		
		/// <summary>
		/// Agent speed while chasing, picked in Awake from the walkNum roll.
		/// </summary>
		float chaseSpeed;
		
		public float alertDistance;
		public float attackDistance;
	
		/// <summary>
		/// Squared distance to the target, refreshed in Update. It is 99999 when there is no
		/// target, so comparisons against attackDistance squared fail for ordinary attack ranges.
		/// </summary>
		float distanceToPlayer;
		
		public GameObject target;
		
		NavMeshAgent agent;
		Animator anim;
		vp_Shooter shooter;
		vp_DamageHandler dmgHandler;
		
		/// <summary>
		/// Agent speed read in Awake before any state changes it; GetUp_Exit restores it.
		/// </summary>
		float agentDefSpeed;
		

		public enum States
		{
			Lay,
			Eat,
			Crawl,
			GetUp,
			Idle,
			Chase,
			Attack,
			Die,
			Decay,
			Delete
		}

		public GameObject returnedObject;

		private MySearch search;
		/// <summary>
		/// Set in Update when health first reaches zero, so Die is entered only once and Goto_Idle
		/// stops changing state.
		/// </summary>
		private bool dead;
		private BoxCollider[] boxes;
		/// <summary>
		/// Cleared on entering Attack and set by OneHitTrue. Attack can only return to Chase out of
		/// range after it is set.
		/// </summary>
		private bool oneHit;
		public AudioClip[] attackClips;
		public AudioClip[] detectClips;
		public AudioClip[] deathClips;
		public GunshopZombieSpawn motherSpawn;
		public GameObject bait;
		private TeamSwitchAdvanced teamSwitch;
		private LayerMask aimGoal;
		public LayerMask defaultLayer;

		/// <summary>
		/// Re-applies the crawler, eater and fast-walk animator values on every enable. On the
		/// first enable Awake has already run, so anim is assigned.
		/// </summary>
		private void OnEnable()
		{

			anim.SetBool("crawler",crawler);
			anim.SetBool("eater",eater);

			if (fast)
			{
				anim.SetInteger("walkNum", 3);
			}
		}

		/// <summary>
		/// Last child found on the AimGoal layer in Awake; moved to the default layer on death.
		/// </summary>
		private GameObject aimGameobject1;
		private BoxCollider myBox;
		private float curHealth;
		/// <summary>
		/// Health when Idle was entered. A lower current value while idle means the zombie was hit
		/// without seeing anyone.
		/// </summary>
		private float cachedHealth;

		public bool skeleton;
		private AudioSource audio;


		
		public StateMachine<States> fsm;
		
		void Awake()
		{
			search = GetComponentInChildren<MySearch>();
			
			crawlDistance = UnityEngine.Random.Range(crawlDistanceMin,crawlDistanceMax);
		
			agent = GetComponent<NavMeshAgent>();
			anim = GetComponent<Animator>();
		
			boxes = GetComponentsInChildren<BoxCollider>();

			// Integer Random.Range excludes the upper bound, so attackNum is 1 to 4.
			anim.SetInteger("attackNum" ,UnityEngine.Random.Range(1,5));
			
			shooter = GetComponentInChildren<vp_Shooter>();	
			dmgHandler = GetComponent<vp_DamageHandler>();
			// Gives 1 or 2. Fast zombies are overridden to 3 below, so walk 3 and speed 5 belong
			// only to them.
			int r = UnityEngine.Random.Range(1,3);
			audio = GetComponent<AudioSource>();
			myBox = GetComponent<BoxCollider>();
			teamSwitch = GameObject.FindGameObjectWithTag("TeamSwitch").GetComponent<TeamSwitchAdvanced>();
			if (fast)
			{
				r = 3;	
			}
			
			anim.SetInteger("walkNum",r);

			// Maps the walk animation to a chase speed: 1 gives 2.0, 2 gives 0.7, 3 gives 5.0.
			switch (r)
			{
					case 1:
					chaseSpeed = 2.0f;
					break;
					case 2:
					chaseSpeed = 0.7f;
					break;
					case 3:
					chaseSpeed = 5.0f;
					break;
			}
			
			anim.SetBool("crawler",crawler);
			anim.SetBool("eater",eater);

			agentDefSpeed = agent.speed;

			// NameToLayer returns a layer index, stored in the LayerMask fields and later compared
			// with and assigned to GameObject.layer as that index.
			aimGoal = LayerMask.NameToLayer("AimGoal");
			defaultLayer = LayerMask.NameToLayer("Default");
			
			Transform[] children = GetComponentsInChildren<Transform>();
			// Each match overwrites the previous one, so with several AimGoal children the last in
			// hierarchy order wins.
			foreach(Transform child in  children)
			{
				if (child.gameObject.layer == aimGoal.value)
				{
					aimGameobject1 = child.gameObject;
				}
			}
			
			// Eater takes priority: a zombie with both flags starts in Eat, and only one with
			// neither flag starts in Idle.
			if (!crawler && !eater)
			{
				fsm = StateMachine<States>.Initialize(this, States.Idle);
			}
			
			else if (eater)
			{
				fsm = StateMachine<States>.Initialize(this, States.Eat);
				anim.SetBool("eater",true);
			}

			else
			{
				fsm = StateMachine<States>.Initialize(this, States.Lay);
			}
		
					
		}
		
		/// <summary>
		/// Re-enables every child box collider as a trigger 0.1 seconds later, after Die_Enter has
		/// switched them off.
		/// </summary>
		private void CollidersOn()
		{
			StartCoroutine("DelayCollidersOn");
		}

		IEnumerator DelayCollidersOn()
		{
			yield return new WaitForSeconds(0.1f);
			foreach (BoxCollider bx in boxes)
			{
				bx.enabled = true;
				bx.isTrigger = true;
			}
			
		}
		
		private void MakeSound(AudioClip[] clips)
		{
			// The index runs from 0 to Length-1. An empty array still gives 0, which the indexer
			// rejects with an exception.
			int n = UnityEngine.Random.Range(0,clips.Length);
			
			audio.clip = clips[n];
			
			audio.Play();
		}
		
		/// <summary>
		/// Leaves feeding as soon as the search reports a target, and clears eater so the animator
		/// drops the feeding pose.
		/// </summary>
		void Eat_Update()
		{
			target = search.target;
			if (target != null)
			{
				fsm.ChangeState(States.Idle);
				anim.SetBool("eater",false);
			}
		}
		
		/// <summary>
		/// Freezes the animator while lying; Lay_Exit sets the speed back to 1.
		/// </summary>
		void Lay_Enter()
		{
			anim.speed = 0.0f;
		}
		
		// Update is called once per frame
		void Lay_Update ()
		{			
			target = search.target;
			
			if (target != null)
			{
				fsm.ChangeState(States.Crawl);
			}
	
		}
		
		void Lay_Exit()
		{
			anim.speed = 1f;	
		}

		void Crawl_Update()
		{
			
			agent.SetDestination(target.transform.position);

			// Counts down the crawl budget by speed times frame time. At 1 unit/s, a budget of 3
			// is used up after about 3 seconds.
			crawlDistance -= agent.velocity.magnitude * Time.deltaTime;
			
			// distanceToPlayer is squared, so the offset is added to the squared range. With
			// attackDistance 2 and crawlAlertOffset 5, the zombie gets up within sqrt(9) = 3
			// units.
			if (crawlDistance <= 0 || distanceToPlayer <= attackDistance * attackDistance + crawlAlertOffset)
			{
				fsm.ChangeState(States.GetUp);
			}
			
		}
		
		/// <summary>
		/// Stops the agent for the get-up animation.
		/// </summary>
		void Crawl_Exit()
		{
			agent.speed = 0f;
			
			anim.SetBool("getUp",true);
	
		}
		void GetUp_Exit()
		{
			agent.speed = agentDefSpeed;
		}

		public void Goto_Idle()
		{
			if(!dead)
				fsm.ChangeState(States.Idle);
		}
		
		void Idle_Enter()
		{
			anim.SetBool("canAttack",false);
			// Snapshot that Idle_Update compares against to detect damage taken while idle.
			cachedHealth = dmgHandler.CurrentHealth;
		}

		void Idle_Update()
		{
			target = search.target;
			// A bait object alone is enough to start the chase, even with no target seen.
			if (target != null || bait != null)
			{
			
				anim.SetBool("seePlayer",true);
				fsm.ChangeState(States.Chase);
				agent.speed = chaseSpeed;
				
			}
			else if (dmgHandler.CurrentHealth < cachedHealth)
			{
				// When hit with nothing in sight, the zombie locks onto the active controller from
				// teamSwitch, widens view distance to 100 and disables the search component.
				search.viewDistance = 100;
				target = teamSwitch.controllers[teamSwitch.num];
				search.target = teamSwitch.controllers[teamSwitch.num];
				search.enabled = false;
				anim.SetBool("seePlayer",true);
				fsm.ChangeState(States.Chase);
				agent.speed = chaseSpeed;
			}
		
		}

		void Chase_Enter()
		{
			MakeSound(detectClips);
		}
		
		void Chase_Update()
		{
			// Bait overrides whatever the search component reports.
			if (bait != null)
			{
				target = bait;
			}
			else
			{
				target = search.target;
			}

			
			
			if (target == null)
			{
				fsm.ChangeState(States.Idle);
				agent.speed = 0;
				anim.SetBool("seePlayer",false);
				
			}
			else
			{
				
                

				
				agent.SetDestination( target.transform.position );

				// Squared comparison: with attackDistance 2 the zombie switches to Attack inside 2
				// units (4 squared).
				if (distanceToPlayer < attackDistance*attackDistance)
				{
					agent.speed = 0;
					fsm.ChangeState(States.Attack);
					anim.SetBool("canAttack",true);

				}
			}
		}

		
		void Chase_Exit()
		{
			
		}
	

		void Attack_Enter()
		{
			agent.speed = 0;
			oneHit = false;
		}

		void Attack_Exit()
		{
			agent.speed = chaseSpeed;
		}

		public void OneHitTrue()
		{
			oneHit = true;
		}
		
		void Attack_Update()
		{
			// A missing or inactive target sends the zombie back to Chase with a fresh attack
			// animation; Chase_Update falls back to Idle if nothing is found there.
			if (target != null && target.activeInHierarchy)
			{
				
				if (oneHit && distanceToPlayer > attackDistance*attackDistance)
				{
					anim.SetBool("canAttack", false);
					anim.SetInteger("attackNum", UnityEngine.Random.Range(1, 5));
					fsm.ChangeState(States.Chase);
				}
				
				else {
					// Flattens the target to this zombie's height so it turns only around the
					// vertical axis.
					Vector3 t = new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z);

					Quaternion r = Quaternion.LookRotation(t - transform.position);
					// Turns a fraction of the remaining angle each frame, about 4/60 ≈ 0.07 at 60
					// fps.
					transform.rotation = Quaternion.Slerp(transform.rotation, r, Time.deltaTime * 4f);
				}
			}

			else
			{
				anim.SetBool("canAttack",false);
				anim.SetInteger("attackNum" ,UnityEngine.Random.Range(1,5));
				fsm.ChangeState(States.Chase);
			}
		}
		
		
		// Update is called once per frame
		void Update()
		{
		    if (!dead && dmgHandler.CurrentHealth <= 0)
		    {
		        dead = true;
				
		        fsm.ChangeState(States.Die);
		    }
		
		    if (target != null)
            {
                distanceToPlayer = (transform.position - target.transform.position).sqrMagnitude;
            }
            else
            {
                distanceToPlayer = 99999;
            }
		}

		/// <summary>
		/// Runs once per death. The counters use teamSwitch before the body is stripped; colliders
		/// go off and return as triggers after 0.1 s; agent and search are destroyed before the 5
		/// second wait that ends by removing the Animator.
		/// </summary>
		IEnumerator Die_Enter()
		{
			StartCoroutine("SendBloodPoolMessage");
			// Skeletons skip the zombie-type counters but still count toward the weapon counters
			// below.
			if (!skeleton)
			{
				int killedZombies = PlayerPrefs.GetInt("zombies");

				killedZombies++;

				PlayerPrefs.SetInt("zombies", killedZombies);

				// Each check uses >=, so once a threshold is passed UnlockAchievement is called
				// again on every later kill.
				if (killedZombies >= 50)
				{
					GpGames.UnlockAchievement(5);
				}

				if (killedZombies >= 200)
				{
					GpGames.UnlockAchievement(6);
				}

				if (killedZombies >= 500)
				{
					GpGames.UnlockAchievement(7);
				}

				if (killedZombies >= 1000)
				{
					GpGames.UnlockAchievement(8);
				}

				if (grunt)
				{
					int fatZombies = PlayerPrefs.GetInt("fatZombies");

					fatZombies++;

					PlayerPrefs.SetInt("fatZombies", fatZombies);

					if (fatZombies >= 10)
					{
						GpGames.UnlockAchievement(9);
					}

					if (fatZombies >= 50)
					{
						GpGames.UnlockAchievement(10);
					}

					if (fatZombies >= 100)
					{
						GpGames.UnlockAchievement(11);
					}
				}

				if (exploding)
				{
					int explodingZombies = PlayerPrefs.GetInt("explodingZombies");

					explodingZombies++;

					PlayerPrefs.SetInt("explodingZombies", explodingZombies);

					if (explodingZombies >= 10)
					{
						GpGames.UnlockAchievement(12);
					}

					if (explodingZombies >= 50)
					{
						GpGames.UnlockAchievement(13);
					}

					if (explodingZombies >= 100)
					{
						GpGames.UnlockAchievement(14);
					}
				}
			}

			// Credits the kill to the weapon the active controller holds at the moment of death,
			// matched by exact object name.
			vp_FPWeaponHandler curPlayer = teamSwitch.controllers[teamSwitch.num].GetComponent<vp_FPWeaponHandler>();

			if (curPlayer != null)
			{
				if (curPlayer.CurrentWeapon.name == "12Knife")
				{
					int knifeKills = PlayerPrefs.GetInt("knife");
					knifeKills++;

					PlayerPrefs.SetInt("knife", knifeKills);

					if (knifeKills >= 100)
					{
						GpGames.UnlockAchievement(19);
					}
				}
				else if (curPlayer.CurrentWeapon.name == "13Axe")
				{
					int axeKills = PlayerPrefs.GetInt("axe");
					axeKills++;

					PlayerPrefs.SetInt("axe", axeKills);

					if (axeKills >= 100)
					{
						GpGames.UnlockAchievement(20);
					}
				}
				else if (curPlayer.CurrentWeapon.name == "13Hammer")
				{
					int hammerKills = PlayerPrefs.GetInt("hammer");
					hammerKills++;

					PlayerPrefs.SetInt("hammer", hammerKills);

					if (hammerKills >= 100)
					{
						GpGames.UnlockAchievement(21);
					}
				}
				else if (curPlayer.CurrentWeapon.name == "13Katana")
				{
					int katanaKills = PlayerPrefs.GetInt("katana");
					katanaKills++;

					PlayerPrefs.SetInt("katana", katanaKills);

					if (katanaKills >= 100)
					{
						GpGames.UnlockAchievement(22);
					}
				}

				else if (curPlayer.CurrentWeapon.name == "13Mace")
				{
					int k = PlayerPrefs.GetInt("mace");
					k++;

					PlayerPrefs.SetInt("mace", k);

					if (k >= 100)
					{
						GpGames.UnlockAchievement(24);
					}
				}

				else if (curPlayer.CurrentWeapon.name == "12TribalAxe")
				{
					int k = PlayerPrefs.GetInt("tribalAxe");
					k++;

					PlayerPrefs.SetInt("tribalAxe", k);

					if (k >= 100)
					{
						GpGames.UnlockAchievement(26);
					}
				}

				else if (curPlayer.CurrentWeapon.name == "10Minigun")
				{
					int k = PlayerPrefs.GetInt("minigun");
					k++;

					PlayerPrefs.SetInt("minigun", k);

					if (k >= 100)
					{
						GpGames.UnlockAchievement(25);
					}
				}

				else if (curPlayer.CurrentWeapon.name == "8TommyGun")
				{
					int k = PlayerPrefs.GetInt("tommyGun");
					k++;

					PlayerPrefs.SetInt("tommyGun", k);

					if (k >= 100)
					{
						GpGames.UnlockAchievement(27);
					}
				}

				else if (curPlayer.CurrentWeapon.name == "6SpazShotgun")
				{
					int k = PlayerPrefs.GetInt("spaz");
					k++;

					PlayerPrefs.SetInt("spaz", k);

					if (k >= 100)
					{
						GpGames.UnlockAchievement(28);
					}
				}	
			}
			
			Destroy(shooter);
			MakeSound(deathClips);
			
			myBox.gameObject.layer = defaultLayer;
				
			agent.enabled = false;
			foreach(BoxCollider bx in boxes)
			{
				bx.enabled = false;
			}
			
			if (aimGameobject1 != null)
			{
				aimGameobject1.layer = defaultLayer;	
			}
			
			CollidersOn();
			
			// Integer range 0 to 4 picks one of five death animations, blended over 0.5 s.
			int an = UnityEngine.Random.Range(0,5);
			
			switch (an)
			{
				case 0:
					anim.CrossFade("Fall_back",0.5f);
					break;
					
				case 1:
					anim.CrossFade("Fall_forward",0.5f);
					break;
					
				case 2:
					anim.CrossFade("standing_death",0.5f);
					break;
					
				case 3:
					anim.CrossFade("Zombie_death1",0.5f);
					break;
				
				case 4:
					anim.CrossFade("Zombie_death2",0.5f);
					break;
			}
			
			if (motherSpawn != null)
			{
				// Tells the spawner that one fewer of its zombies is alive.
				motherSpawn.activeZombies--;
			}
			
			Destroy(agent);
			Destroy(search);
			
			yield return new WaitForSeconds(5f);
			Destroy(anim);

		}

		IEnumerator SendBloodPoolMessage ()
		{
			
			MyBloodPool pool = GetComponent<MyBloodPool>();				
			// Without a MyBloodPool on this object, the coroutine ends with no blood effect.
			if (pool == null)
				yield break;
			
			pool.CallBloodScreen();
			// Pools blood one second before the damage handler's minimum death delay; with
			// MinDeathDelay 3 the wait is 2 seconds.
			float tt = dmgHandler.MinDeathDelay -1;
			yield return new WaitForSeconds(tt);

			pool.PoolBlood();
				
			
			
		}
		

		void Die_Update()
		{
			// Sinks 0.01 units along local down each frame, so the rate depends on frame rate: 0.6
			// units per second at 60 fps.
			transform.Translate(new Vector3(0, -0.01f, 0));

		}
		
		// Special method Animation Event
		public void MeleeAttack()
		{
			// Die_Enter destroys shooter, so hits requested after death do nothing.
			if (shooter == null) return;
			shooter.TryFire();
			
			MakeSound(attackClips);
			
			anim.SetInteger("attackNum" ,UnityEngine.Random.Range(1,5));
			
		}
		
		// Special method Animation Event
		public void EndAttack()
		{
		
		}
		
		// Special method Animation Event
		void Bite()
		{
		}
		
		
	}
