/*
 * Runs each zombie variant's state machine against a player from the harness. A zombie is spawned
 * at a distance, then idles, eats, lies or chases, and attacks in melee range. It dies from shots,
 * zero health, detonation or explosion. Kills are checked through PlayerPrefs counters and
 * Social.ReportProgress messages. Deaths are checked through layers, removed components, ragdoll
 * flags and the object being deactivated or destroyed. Several tests store a counter one below a
 * threshold so that the single kill crosses it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using S = ZombieOptimized.States;

public class ZombieTests : Scene
{
    [Fact]
    public void Zombie_sees_the_player_chases_bites_and_dies_counting_its_kill()
    {
        Achievements();
        var player = Player();
        // With 49 stored, this one kill makes 50, which is expected to log the a5 progress report
        // once.
        PlayerPrefs.SetInt("zombies", 49);
        var spawn = Obj("Spawn").AddComponent<GunshopZombieSpawn>();
        spawn.maxZombies = 1;
        // A startWait of 1000 is far beyond the roughly 12.6 seconds this test runs.
        spawn.startWait = 1000;
        var prefab = Zombie();
        // With both grunt and exploding set, the one death is expected to raise tommyGun,
        // fatZombies and explodingZombies to 1, along with zombies.
        prefab.GetComponent<ZombieOptimized>().grunt = prefab.GetComponent<ZombieOptimized>().exploding = true;
        // Aim starts on layer 10, which gives the death-time layer reset something to clear.
        Obj("Aim", prefab).layer = 10;
        var zombie = Spawn<ZombieOptimized>(prefab, 8);
        zombie.motherSpawn = spawn;
        Run(0.5f);
        Assert.Equal(S.Chase, zombie.fsm.State);
        Assert.Same(player, zombie.target);
        Run(2);
        Assert.Equal(S.Attack, zombie.fsm.State);
        zombie.SendMessage("MeleeAttack");
        // One melee bite is expected to take 10 health, leaving 90.
        Assert.Equal(90, player.GetComponent<vp_DamageHandler>().CurrentHealth);

        Shoot(player, zombie);
        Shoot(player, zombie);
        Run(0.1f);
        Assert.Equal(S.Die, zombie.fsm.State);
        Assert.Equal(50, PlayerPrefs.GetInt("zombies"));
        Assert.Equal(1, PlayerPrefs.GetInt("tommyGun"));
        Assert.Equal(1, PlayerPrefs.GetInt("fatZombies"));
        Assert.Equal(1, PlayerPrefs.GetInt("explodingZombies"));
        Once("Social.ReportProgress a5 ");
        Once("Zombie(Clone) animates ");
        // The spawner linked through motherSpawn must be back to 0 active zombies.
        Assert.Equal(0, spawn.activeZombies);
        Assert.Equal(0, zombie.gameObject.layer);
        Assert.Equal(0, zombie.transform.GetChild(2).gameObject.layer);
        // The agent is compared with == null because Unity's overloaded equality treats a
        // destroyed component as null.
        Assert.True(zombie.GetComponent<NavMeshAgent>() == null);
        // Ten seconds after death the object is deactivated, not destroyed.
        Run(10);
        Assert.False(zombie.gameObject.activeSelf);
    }

    [Fact]
    public void Zombie_hurt_by_a_player_it_cannot_see_turns_on_the_controlled_player()
    {
        var player = Player();
        var zombie = Spawn<ZombieOptimized>(Zombie(3), 10);
        // Still Idle after 0.2 seconds, the zombie has not noticed the player. The shot alone must
        // turn it to Chase with that player as its target and switch off its MySearch child.
        Run(0.2f);
        Assert.Equal(S.Idle, zombie.fsm.State);
        Shoot(player, zombie);
        Run(0.2f);
        Assert.Equal(S.Chase, zombie.fsm.State);
        Assert.Same(player, zombie.target);
        Assert.False(zombie.GetComponentInChildren<MySearch>().enabled);
    }

    [Fact]
    public void Eating_and_lying_zombies_wait_for_the_player_then_rise()
    {
        var player = Player();
        var eaterPrefab = Zombie(5);
        eaterPrefab.GetComponent<ZombieOptimized>().eater = true;
        var crawlerPrefab = Zombie(5);
        crawlerPrefab.GetComponent<ZombieOptimized>().crawler = true;
        var eater = Spawn<ZombieOptimized>(eaterPrefab, 10);
        var crawler = Spawn<ZombieOptimized>(crawlerPrefab, 10, 2);
        Run(0.2f);
        Assert.Equal(S.Eat, eater.fsm.State);
        Assert.Equal(S.Lay, crawler.fsm.State);
        // The lying crawler's Animator is frozen at speed 0 until it gets up.
        Assert.Equal(0, crawler.GetComponent<Animator>().speed);

        // Moving the player to (0, 0, 6) wakes both zombies. The eater clears its eater bool and
        // chases, and the crawler plays getUp at Animator speed 1.
        player.transform.position = new Vector3(0, 0, 6);
        Run(0.2f);
        Assert.Equal(S.Chase, eater.fsm.State);
        Assert.False(eater.GetComponent<Animator>().GetBool("eater"));
        Assert.Equal(S.GetUp, crawler.fsm.State);
        Assert.True(crawler.GetComponent<Animator>().GetBool("getUp"));
        Assert.Equal(1, crawler.GetComponent<Animator>().speed);
        // GetUp is ended here by sending Goto_Idle directly, after which the crawler chases.
        crawler.SendMessage("Goto_Idle");
        Run(0.1f);
        Assert.Equal(S.Chase, crawler.fsm.State);
    }

    /// <summary>
    /// Builds an exploding zombie prefab with chaseSpeed 5, attackDistance 1.5 and an explosion
    /// prefab that carries a ParticleSystem. Both counting exploder tests use it.
    /// </summary>
    GameObject Exploder()
    {
        var explosion = Prefab("Explosion");
        explosion.AddComponent<ParticleSystem>();
        var zombie = Body("Exploder");
        var brain = zombie.AddComponent<ZombieExplodingOptimized>();
        brain.chaseSpeed = 5;
        brain.attackDistance = 1.5f;
        brain.explosion = explosion;
        return zombie;
    }

    [Fact]
    public void Exploding_zombie_runs_at_the_player_and_detonates_counting_its_kill()
    {
        Achievements();
        Player();
        var zombie = Spawn<ZombieExplodingOptimized>(Exploder(), 6);
        // Spawned 6 away at chaseSpeed 5, it is expected to be within its 1.5 attack distance
        // after 2 seconds.
        Run(2);
        Assert.Equal(ZombieExplodingOptimized.States.Attack, zombie.fsm.State);
        zombie.SendMessage("Detonate");
        Run(0.05f);
        // Detonation destroys the zombie and leaves one ParticleSystem in the scene. Both kill
        // counters then read 1.
        Assert.True(zombie == null);
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
        Assert.Equal(1, PlayerPrefs.GetInt("zombies"));
        Assert.Equal(1, PlayerPrefs.GetInt("explodingZombies"));
    }

    [Fact]
    public void Exploding_zombie_killed_by_damage_counts_once_and_unlocks_at_ten()
    {
        Achievements();
        Player();
        // With 9 stored, this kill makes 10, which is expected to log the a12 progress report
        // once.
        PlayerPrefs.SetInt("explodingZombies", 9);
        var zombie = Spawn<ZombieExplodingOptimized>(Exploder(), 15);
        // Zero health with no shot is enough to reach Die. The zombies counter must still end at
        // exactly 1.
        zombie.GetComponent<vp_DamageHandler>().CurrentHealth = 0;
        Run(0.5f);
        Assert.Equal(ZombieExplodingOptimized.States.Die, zombie.fsm.State);
        Assert.Equal(1, PlayerPrefs.GetInt("zombies"));
        Assert.Equal(10, PlayerPrefs.GetInt("explodingZombies"));
        Once("Social.ReportProgress a12 ");
    }

    [Fact]
    public void Old_exploding_zombie_searches_chases_and_detonates_uncounted()
    {
        Player();
        var prefab = Body("OldExploder");
        var brain = prefab.AddComponent<ZombieExploding>();
        brain.chaseSpeed = 5;
        brain.attackDistance = 1.5f;
        brain.explosion = Prefab("Explosion");
        brain.explosion.AddComponent<ParticleSystem>();
        var zombie = Spawn<ZombieExploding>(prefab, 6);
        Run(2);
        Assert.Equal(ZombieExploding.States.Attack, zombie.fsm.State);
        zombie.Detonate();
        Run(0.05f);
        Assert.True(zombie == null);
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
        // This older component counts nothing, so zombies stays 0 after detonation.
        Assert.Equal(0, PlayerPrefs.GetInt("zombies"));
    }

    [Fact]
    public void Advanced_zombie_bites_and_falls_as_a_ragdoll()
    {
        var player = Player();
        var prefab = Body("Advanced");
        prefab.AddComponent<RagdollHelper>();
        // The limb starts kinematic so the ragdoll check can see it switched to non-kinematic.
        Obj("Limb", prefab).AddComponent<Rigidbody>().isKinematic = true;
        var brain = prefab.AddComponent<ZombieAdvanced>();
        brain.fast = true;
        brain.attackDistance = 1.5f;
        var zombie = Spawn<ZombieAdvanced>(prefab, 8);
        Run(2.5f);
        Assert.Equal(ZombieAdvanced.States.Attack, zombie.fsm.State);
        zombie.SendMessage("MeleeAttack");
        Assert.Equal(90, player.GetComponent<vp_DamageHandler>().CurrentHealth);

        Shoot(player, zombie);
        Shoot(player, zombie);
        Run(0.2f);
        Assert.True(zombie.GetComponent<RagdollHelper>().ragdolled);
        Assert.False(zombie.GetComponent<Animator>().enabled);
        Assert.False(zombie.GetComponentInChildren<Rigidbody>().isKinematic);
        Assert.False(zombie.GetComponent<BoxCollider>().enabled);
        // 120 steps of 0.05 seconds require the zombie to stay in Decay for a full 6 seconds.
        for (int i = 0; i < 120; i++, Run(0.05f)) Assert.Equal(ZombieAdvanced.States.Decay, zombie.fsm.State);
    }

    [Fact]
    public void Simple_zombie_chases_within_its_alert_distance_and_is_removed_after_decay()
    {
        var player = Player();
        var prefab = Body("Simple");
        prefab.AddComponent<RagdollHelper>();
        var brain = prefab.AddComponent<ZombieSimple>();
        brain.alertDistance = 6;
        brain.attackDistance = 1.5f;
        var zombie = Spawn<ZombieSimple>(prefab, 8);
        Run(0.5f);
        Assert.Equal(ZombieSimple.States.Idle, zombie.fsm.State);
        // At (0, 0, 3) the player comes within alertDistance 6, after standing beyond it while the
        // zombie idled.
        player.transform.position = new Vector3(0, 0, 3);
        Run(0.2f);
        Assert.Equal(ZombieSimple.States.Chase, zombie.fsm.State);
        Run(6);
        Assert.Equal(ZombieSimple.States.Attack, zombie.fsm.State);

        zombie.DeathByExplosion();
        Run(1);
        Assert.True(zombie.GetComponent<RagdollHelper>().ragdolled);
        // After the explosion death the zombie still exists at 20 seconds and is gone by 21.
        Run(19);
        Assert.True(zombie != null);
        Run(1);
        Assert.True(zombie == null);
    }
}
