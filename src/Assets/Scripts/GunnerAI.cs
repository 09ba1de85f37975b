/*
 * Drives a companion gunner through a finite state machine with idle, follow, seek, shoot, flee
 * and death states. A NavMeshAgent moves it, and Animator bools drive its animation. Update runs
 * every frame outside the state handlers: it refreshes the squared distance to the player, plays a
 * hit sound when health drops, and requests Die at zero health. Idle and Follow poll the MySearch
 * target and hand off to Seek, which walks into attack range and switches to Shoot. Shoot faces
 * the target, can flee when coward is set, and re-targets or idles once the target dies. A
 * controller spawned in Start fills slot 2 of TeamSwitchAdvanced, and Die clears and destroys that
 * slot.
 */
using UnityEngine;
using System.Collections;
using AxlPlay;
using System;
using CyneVik.Utils;

public class GunnerAI : MonoBehaviour
{

    public GameObject controller;

    /// <summary>
    /// Squared distance to the player, set in Update, or 99999 when no player exists. Every
    /// threshold compared against it is squared as well.
    /// </summary>
    private float distanceToPlayer;
    public float distanceToEnemy;
    /// <summary>
    /// Both are compared squared against distanceToPlayer: Idle switches to Follow at or beyond
    /// distanceFollow, and Follow returns to Idle inside distanceUnfollow. A gap between the two
    /// keeps the gunner from toggling every frame.
    /// </summary>
    public float distanceFollow;
    public float distanceUnfollow;
    public float distanceAttack;
    /// <summary>
    /// When set, Shoot_Update switches to Flee once the target is closer than distanceScared. With
    /// pathCheck also set, Flee additionally needs a complete NavMesh path to the flee point.
    /// </summary>
    public bool coward;
    public bool pathCheck;
    public float distanceFlee;
    public float distanceScared;
    public GameObject player;
    private Animator anim;
    private NavMeshAgent agent;
    private RifleAI rifle;
    private MySearch search;
    public GameObject enemy;
    public vp_DamageHandler hpCheckScript;
    private vp_DamageHandler myDamageHandler;
    public AudioClip[] hitSounds;
    public AudioClip[] deathSounds;
    private MyCompanionAudioSource source;

    /// <summary>
    /// Rounds left in the magazine. ShootEnemy takes one each call, and at zero or below
    /// Shoot_Update raises the reload flag until FinishReload adds 20.
    /// </summary>
    private int ammo = 20;

    private float currentHealth;
    /// <summary>
    /// Last health value seen. Update compares against it to notice damage and only ever lowers it,
    /// so healing plays no hit sound.
    /// </summary>
    private float cachedHealth;

    public enum States
    {
        Idle,
        Follow,
        Seek,
        Shoot,
        Reload,
        Flee,
        Die
    }
    public StateMachine<States> fsm;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        rifle = GetComponentInChildren<RifleAI>();
        search = GetComponentInChildren<MySearch>();
        myDamageHandler = GetComponent<vp_DamageHandler>();
        // Without this starting value cachedHealth would stay 0, and no later drop in health could
        // register as a hit.
        cachedHealth = myDamageHandler.CurrentHealth;
        fsm = StateMachine<States>.Initialize(this, States.Idle);
        // The spawned controller takes slot 2 of the team switcher, and Die_Enter destroys it
        // through that same slot.
        GameObject p1 = Instantiate(controller, transform.position, transform.rotation) as GameObject;
        TeamSwitchAdvanced team = GameObject.FindGameObjectWithTag("TeamSwitch").GetComponent<TeamSwitchAdvanced>();
        team.controllers[2] = p1;
        source = GetComponentInChildren<MyCompanionAudioSource>();

    }

    void OnEnable()
    {
        // On the first enable Start has not run yet, so fsm and myDamageHandler are null and both
        // resets are skipped. Later re-enables return to Idle and resync cached health, so damage
        // taken while disabled plays no hit sound.
        if (fsm != null)
        {
            fsm.ChangeState(States.Idle);
        }
        if (myDamageHandler != null)
        {
            currentHealth = myDamageHandler.CurrentHealth;
            cachedHealth = currentHealth;
        }
    }
    #region Idle

    void Idle_Enter()
    {
        anim.SetBool("move", false);
        anim.SetBool("shoot", false);
    }

    void Idle_Update() //Основа поиска врагов
    {
        enemy = search.target;
        if (enemy != null) fsm.ChangeState(States.Seek);
        else
        {
            // Example: distanceFollow 5 gives a threshold of 25, so a player 6 units away (36)
            // starts Follow. With no player the 99999 value also exceeds the threshold whenever
            // distanceFollow is below about 316.
            if (distanceToPlayer >= distanceFollow * distanceFollow) fsm.ChangeState(States.Follow);
        }
    }

    #endregion

    #region Seek

    void Seek_Enter()
    {
        agent.Resume();
        anim.SetBool("move", true);
        // The health check is looked up through the target's parents. Seek and Shoot treat a
        // missing handler the same as a dead target.
        hpCheckScript = enemy.GetComponentInParent<vp_DamageHandler>();
    }

    void Seek_Update()
    {
        if (hpCheckScript != null && hpCheckScript.CurrentHealth > 0)
        {
            agent.SetDestination(enemy.transform.position);
            // The destination follows the moving enemy every frame, and Shoot is requested once
            // the squared distance falls inside distanceAttack squared.
            distanceToEnemy = (transform.position - enemy.transform.position).sqrMagnitude;
            if (distanceToEnemy <= distanceAttack * distanceAttack)
            {
                fsm.ChangeState(States.Shoot);
            }
        }
        else
        {
            fsm.ChangeState(States.Idle);
        }
    }

    void Seek_Exit()
    {
        // Stopping here leaves the gunner standing while it shoots. Flee and Follow resume the
        // agent when they are entered.
        agent.Stop();
        anim.SetBool("move", false);
    }

    #endregion

    #region Shoot

    IEnumerator Shoot_Enter()
    {
        // Yielding first delays raising the shoot flag to a later frame instead of doing it in the
        // same call as the state change.
        yield return new WaitForSeconds(0);

        anim.SetBool("shoot", true);
    }

    void Shoot_Update()
    {

        // A lost search target requests Idle, but the rest of this update still runs against the
        // stored enemy and hpCheckScript.
        if (search.target == null) fsm.ChangeState(States.Idle);

        if (hpCheckScript != null && hpCheckScript.CurrentHealth > 0)
        {
            if (coward == true)
            {
                distanceToEnemy = (transform.position - enemy.transform.position).sqrMagnitude;
                if (distanceToEnemy < distanceScared * distanceScared)
                {
                    if (pathCheck == true)
                    {
                        // The flee point lies distanceFlee units straight behind the gunner's
                        // facing. With pathCheck, Flee is entered only once the agent reports a
                        // complete path there; until then the gunner keeps shooting.
                        Vector3 flee = transform.position - transform.forward * distanceFlee;
                        agent.SetDestination(flee);
                        if (agent.pathStatus == NavMeshPathStatus.PathComplete)
                        {
                            agent.Stop();
                            fsm.ChangeState(States.Flee);
                        }
                    }
                    else
                    {
                        fsm.ChangeState(States.Flee);
                    }
                }
            }
            // The look target is flattened to the gunner's own height, so it turns only about the
            // vertical axis. The slerp factor of 4 times deltaTime turns it gradually instead of
            // snapping.
            Vector3 lookVector = new Vector3(enemy.transform.position.x, transform.position.y, enemy.transform.position.z);
            Quaternion rot = Quaternion.LookRotation(lookVector - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 4.0f);

            if (ammo <= 0)
            {
                anim.SetBool("reload", true);
            }
        }
        else
        {
            // When the current target is dead or has no health handler, the next search target is
            // taken. Within attack range Shoot is requested again, otherwise Seek walks to it, and
            // with no target left the gunner idles.
            enemy = search.target;
            if (enemy != null)
            {
                hpCheckScript = enemy.GetComponentInParent<vp_DamageHandler>();
                distanceToEnemy = (transform.position - enemy.transform.position).sqrMagnitude;
                if (distanceToEnemy <= distanceAttack * distanceAttack) fsm.ChangeState(States.Shoot);
                else fsm.ChangeState(States.Seek);
            }
            else
            {
                fsm.ChangeState(States.Idle);
            }
        }
    }

    void Shoot_Exit()
    {
        // The shoot flag is cleared on every exit except when fsm.State reports Die.
        if (fsm.State != States.Die)
        {
            anim.SetBool("shoot", false);
        }
    }

    #endregion

    #region Flee

    void Flee_Enter()
    {
        agent.Resume();
        anim.SetBool("shoot", false);
        anim.SetBool("move", true);
        // This is the same flee point as in Shoot_Update: distanceFlee units behind the facing,
        // fixed once at entry.
        Vector3 fleeVector = transform.position - transform.forward * distanceFlee;
        agent.SetDestination(fleeVector);
    }

    void Flee_Update()
    {
        if (agent.pathStatus == NavMeshPathStatus.PathPartial)
        {
        }
        // Arrival needs three things: the path is computed, the remaining distance is within
        // stopping distance, and the agent has no path or has stopped moving. Then the gunner
        // halts and idles.
        if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {

            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
            {
                agent.Stop();
                fsm.ChangeState(States.Idle);
            }
        }
    }
    #endregion

    #region Follow

    void Follow_Enter()
    {
        if (player != null)
        {
            agent.SetDestination(player.transform.position);
        }
        agent.Resume();
        anim.SetBool("move", true);
    }

    void Follow_Update()
    {
        // Enemies take priority over following: a search target switches to Seek before the player
        // destination is refreshed.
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

            // Example: with distanceUnfollow 3, the gunner returns to Idle once the squared
            // distance drops below 9.
            if (distanceToPlayer < distanceUnfollow * distanceUnfollow)
            {
                fsm.ChangeState(States.Idle);
            }
        }
    }

    void Follow_Exit()
    {
        agent.Stop();
        anim.SetBool("move", false);
    }
    #endregion

    #region Die

    void Die_Enter()
    {
        // Random.Range with int arguments excludes the upper bound, so the index spans the whole
        // deathSounds array.
        source.MakeSound(deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)], true);

        anim.SetBool("die", true);
        // Disabling the agent stops navigation. Team slot 2 is then emptied, and the spawned
        // controller and the rifle are destroyed.
        agent.enabled = false;
        TeamSwitchAdvanced team = GameObject.FindGameObjectWithTag("TeamSwitch").GetComponent<TeamSwitchAdvanced>();
        team.team[2] = null;
        Destroy(team.controllers[2]);
        Destroy(rifle.gameObject);
    }

    #endregion

    void Update()
    {
        currentHealth = myDamageHandler.CurrentHealth;

        // A hit sound plays only when health drops below the cached value and the audio source
        // reports canPlay.
        if (currentHealth < cachedHealth)
        {
            cachedHealth = currentHealth;
            if (source.canPlay == true)
            {
                source.MakeSound(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)], false);
            }
        }
        // This request repeats every frame while health stays at or below zero.
        if (currentHealth <= 0)
        {
            fsm.ChangeState(States.Die);
        }
        if (player != null)
        {
            distanceToPlayer = (transform.position - player.transform.position).sqrMagnitude;
        }
        else
        {
            // With no player the squared distance becomes 99999, which Idle then compares against
            // distanceFollow squared.
            distanceToPlayer = 99999;
        }
    }

    public void ShootEnemy()
    {
        // Each call uses one round before firing the rifle; Shoot_Update's ammo check sees the new
        // count on its next run.
        ammo--;
        rifle.Shoot();
    }

    public void FinishReload()
    {
        // Adds 20 to what remains instead of setting it, so 0 becomes 20 and -1 becomes 19.
        // Clearing the flag ends the reload animation.
        ammo = ammo + 20;
        anim.SetBool("reload", false);
    }
}
