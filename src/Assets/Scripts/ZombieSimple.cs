/*
 * Simpler zombie controller using the same States machine. It always targets the object tagged
 * Player and changes state by plain distance to it. Update refreshes that distance and enters Die
 * once health is zero. Die and DeathByExplosion hand the body to RagdollHelper, and Decay destroys
 * the object 15 seconds later.
 */
using UnityEngine;
using System.Collections;
using AxlPlay;

	public class ZombieSimple : MonoBehaviour
	{
		public bool eater;
		public bool crawler;
		
		public float crawlDistanceMin;
		public float crawlDistanceMax;
		
		private float crawlDistance;
		
		public float chaseSpeedMin;
		
		public float chaseSpeedMax;
		
		private float chaseSpeed;
		
		public float alertDistance;
		public float attackDistance;
	
		/// <summary>
		/// Unsquared distance from Vector3.Distance, compared directly with alertDistance and
		/// attackDistance. It keeps its last value while target is null.
		/// </summary>
		private float distanceToPlayer;
		
		private GameObject target;
		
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
		
		NavMeshAgent agent;
		Animator anim;
		vp_Shooter shooter;
		vp_DamageHandler dmgHandler;
		
		private float agentDefSpeed;
		private float impactEndTime;
		private Rigidbody impactTarget;
		private Vector3 impact;
		
		private Rigidbody[] rigidBodies;
		private BoxCollider[] boxes;

		
		public StateMachine<States> fsm;
		
		
		void Awake()
		{
			crawlDistance = UnityEngine.Random.Range(crawlDistanceMin,crawlDistanceMax);
		
			// Looked up once here, so a Player object created later is not picked up.
			target = GameObject.FindGameObjectWithTag("Player");
			
			agent = GetComponent<NavMeshAgent>();
			anim = GetComponent<Animator>();

			// attackNum is 1 to 5 because integer Random.Range excludes 6.
			anim.SetInteger("attackNum" ,UnityEngine.Random.Range(1,6));
			
			shooter = GetComponentInChildren<vp_Shooter>();	
			dmgHandler = GetComponent<vp_DamageHandler>();
			rigidBodies = GetComponentsInChildren<Rigidbody>();
			boxes = GetComponentsInChildren<BoxCollider>();
			
			// walkNum is 1 to 3, mapped below to chase speeds 2, 0.7 and 1.
			int r = UnityEngine.Random.Range(1,4);
			
			anim.SetInteger("walkNum",r);
			
			switch (r)
			{
					case 1:
					chaseSpeed = 2.0f;
					break;
					case 2:
					chaseSpeed = 0.7f;
					break;
					case 3:
					chaseSpeed = 1f;
					break;
			}
			
			anim.SetBool("crawler",crawler);
			anim.SetBool("eater",eater);

			agentDefSpeed = agent.speed;
			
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
		
		void Eat_Update()
		{
			// Wakes from feeding 5 units further out than alertDistance: with alertDistance 10,
			// anywhere inside 15.
			if (distanceToPlayer < alertDistance + 5)
			{
				fsm.ChangeState(States.Idle);
				UnityEngine.Debug.Log("Spotted!");
				anim.SetBool("eater",false);
			}
		}
		
		void Lay_Enter()
		{
			anim.speed = 0f;
		}
		
		// Update is called once per frame
		void Lay_Update ()
		{			
			
			if (distanceToPlayer <= alertDistance)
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

			crawlDistance -= agent.velocity.magnitude * Time.deltaTime;
			
			// Gets up when the crawl budget runs out or within 2 units beyond attack range.
			if (crawlDistance <= 0 || distanceToPlayer <= attackDistance + 2)
			{
				fsm.ChangeState(States.GetUp);
			}
			
		}
		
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
			fsm.ChangeState(States.Idle);
		}
		
		void Idle_Enter()
		{
			anim.SetBool("canAttack",false);
		}

		void Idle_Update()
		{
			if (target != null && distanceToPlayer < alertDistance)
			{
				anim.SetBool("seePlayer",true);
				fsm.ChangeState(States.Chase);
				agent.speed = chaseSpeed;
				
			}
		}
		
		void Chase_Enter()
		{
		}
		
		void Chase_Update()
		{
			agent.SetDestination( target.transform.position );

			// Goes to Attack inside attackDistance, or back to Idle once the player is beyond
			// alertDistance.
			if (distanceToPlayer < attackDistance)
			{
				agent.speed = 0;
				fsm.ChangeState(States.Attack);
				anim.SetBool("canAttack",true);
			}
			else if (distanceToPlayer > alertDistance)
			{
				agent.speed = 0;
				anim.SetBool("seePlayer",false);
				fsm.ChangeState(States.Idle);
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
			if (target != null)
			{
				Vector3 t = target.transform.position;
				t.y = transform.position.y;
				transform.LookAt(t);

				if( distanceToPlayer > attackDistance)
				{
					anim.SetBool("canAttack", false);
					anim.SetInteger("attackNum", UnityEngine.Random.Range(1, 6));
					fsm.ChangeState(States.Chase);
				}
			}
			
		}
		
		
		// Update is called once per frame
		void Update()
		{
			// Die, Decay and Delete come last in States, so this comparison enters Die once and
			// never again from Decay.
			if (dmgHandler.CurrentHealth <= 0 && fsm.State < States.Die)
			{
				fsm.ChangeState(States.Die);
			}
		
			if (target != null)
				distanceToPlayer = Vector3.Distance(transform.position, target.transform.position);
		
		}
		
		void Die_Enter()
		{
			ShootImpact();
			agent.enabled = false;
				
		}

		/// <summary>
		/// Five seconds after leaving Die, disables box colliders and sets heavy drag on every
		/// child rigidbody.
		/// </summary>
		IEnumerator Die_Exit()
		{
			yield return new WaitForSeconds(5f);
			foreach (BoxCollider bx in boxes)
			{
				bx.enabled = false;
			}
			foreach (Rigidbody rb in rigidBodies)
			{
				rb.drag = 15f;
			}
		}

		IEnumerator Decay_Enter()
		{
			yield return new WaitForSeconds(15f);

			Destroy (gameObject);

		}
		
		
		/// <summary>
		/// Pushes impactTarget by impact as a velocity change each frame until impactEndTime, then
		/// moves to Decay.
		/// </summary>
		void Die_Update()
		{
			if (Time.time < impactEndTime)
			{
				impactTarget.AddForce(impact, ForceMode.VelocityChange);
			}
				
			else
				fsm.ChangeState(States.Decay);
			
		}
		
		/// <summary>
		/// Ragdolls the body through RagdollHelper. Without that component GetComponent returns
		/// null and the assignment throws.
		/// </summary>
		private void ShootImpact()
		{
			RagdollHelper helper = GetComponent<RagdollHelper>();
			helper.ragdolled = true;
		}
		
		/// <summary>
		/// Zeroes health and ragdolls at once. The next Update sees state Die and does not enter it
		/// again.
		/// </summary>
		public void DeathByExplosion()
		{
			dmgHandler.CurrentHealth = 0;
			ShootImpact();
			
			anim.enabled = false;
			agent.enabled = false;
			
			fsm.ChangeState(States.Die);
		}
		
		
		// Special method Animation Event
		public void MeleeAttack()
		{
			shooter.TryFire();

			print ("ASD");
			
			anim.SetInteger("attackNum" ,UnityEngine.Random.Range(1,6));
			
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
