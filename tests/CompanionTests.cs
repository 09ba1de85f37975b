/*
 * Builds companion and zombie-spawner scenes from the game's components and checks how they behave
 * over simulated time. Spawner configures an inactive spawn object. Gunner builds a prefab outside
 * the scene, spawns it at z -10 and puts it in team slot 2. Each test alternates Run calls, which
 * advance frames, with asserts on state-machine states, health values and log lines matched by
 * Once and Count.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using G = GunnerAI.States;

public class CompanionTests : Scene
{
    GameObject Spawner(GameObject zombie, float z, int count, bool church)
    {
        var spawn = Obj("Spawn");
        // The object stays inactive while its GunshopZombieSpawn is configured, so its startup
        // code runs at SetActive(true) with every field already in place.
        spawn.SetActive(false);
        spawn.transform.position = new Vector3(0, 0, z);
        var waves = spawn.AddComponent<GunshopZombieSpawn>();
        waves.zombieDefault = zombie;
        waves.maxZombies = count;
        waves.hazardCount = 2;
        waves.startWait = 2;
        waves.spawnWait = 0.5f;
        waves.waveWait = 3;
        waves.church = church;
        waves.bait = Obj("Bait");
        spawn.SetActive(true);
        return spawn;
    }

    [Fact]
    public void Spawner_sends_waves_after_its_start_wait_to_the_bait_or_the_player()
    {
        var player = Player();
        var zombie = Zombie(1);
        var waves = Spawner(zombie, 30, 3, false).GetComponent<GunshopZombieSpawn>();
        var church = Spawner(zombie, -30, 2, true).GetComponent<GunshopZombieSpawn>();
        // Run(1.9f) is 38 frames of 0.05 s, still short of startWait 2, so no zombie may exist
        // yet. One more second puts the clock at 2.9 s, past that wait.
        Run(1.9f);
        Assert.Empty(Object.FindObjectsOfType<ZombieOptimized>());
        Run(1);
        var spawned = Object.FindObjectsOfType<ZombieOptimized>();
        // The two spawners together are expected to have sent four zombies by this point.
        Assert.Equal(4, spawned.Length);
        // Zombies from the non-church spawner head for its bait object. Each starts with health
        // between 5 and 10 of the prefab's 10 and carries RandomSkin on child 1, the Skin child
        // made by Body.
        foreach (var z in spawned.Where(z => z.motherSpawn == waves))
        {
            Assert.Same(waves.bait, z.bait);
            Assert.InRange(z.GetComponent<vp_DamageHandler>().CurrentHealth, 5, 10);
            Assert.NotNull(z.transform.GetChild(1).GetComponent<RandomSkin>());
        }
        // The church spawner's zombies are expected to target the player instead of a bait.
        Assert.All(spawned.Where(z => z.motherSpawn == church), z => Assert.Same(player, z.bait));
        // At 5.9 s the count is unchanged. By 6.9 s a fifth zombie exists and the first spawner's
        // maxZombies has counted down from 3 to 0.
        Run(3);
        Assert.Equal(4, Object.FindObjectsOfType<ZombieOptimized>().Length);
        Run(1);
        Assert.Equal(5, Object.FindObjectsOfType<ZombieOptimized>().Length);
        Assert.Equal(0, waves.maxZombies);
    }

    /// <summary>
    /// Builds the gunner prefab with search eyes masked to the zombie layer, a rifle and a voice
    /// child, spawns it at z -10 and puts it in team slot 2, which the death test expects to be
    /// cleared again.
    /// </summary>
    GunnerAI Gunner(bool coward = false)
    {
        var prefab = Prefab("Gunner");
        prefab.AddComponent<BoxCollider>();
        prefab.AddComponent<NavMeshAgent>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<vp_DamageHandler>().MaxHealth = 50;
        var ai = prefab.AddComponent<GunnerAI>();
        ai.controller = Prefab("GunnerController");
        ai.distanceFollow = 5;
        ai.distanceUnfollow = 2;
        ai.distanceAttack = 8;
        ai.coward = coward;
        ai.distanceScared = 3;
        ai.distanceFlee = 4;
        ai.hitSounds = Clips("ouch");
        ai.deathSounds = Clips("scream");
        var eyes = Obj("Search", prefab).AddComponent<MySearch>();
        eyes.viewDistance = 10;
        eyes.searchLayer = 1 << ZombieLayer;
        var rifle = Obj("Rifle", prefab);
        rifle.AddComponent<vp_Shooter>().Damage = 4;
        rifle.AddComponent<RifleAI>();
        var voice = Obj("Voice", prefab);
        voice.AddComponent<AudioSource>();
        voice.AddComponent<MyCompanionAudioSource>().cooldownTime = 1;
        var gunner = Spawn<GunnerAI>(prefab, -10);
        team.team[2] = gunner.gameObject;
        return gunner;
    }

    [Fact]
    public void Gunner_follows_shoots_a_zombie_reloads_and_leaves_the_team_when_killed()
    {
        Player();
        var gunner = Gunner();
        Run(0.2f);
        // The player stands at the origin, 10 units away and beyond distanceFollow 5, so the
        // gunner is expected to follow and to have a controller in slot 2. Three seconds later it
        // is expected to have closed in and gone idle.
        Assert.Equal(G.Follow, gunner.fsm.State);
        Assert.NotNull(team.controllers[2]);
        Run(3);
        Assert.Equal(G.Idle, gunner.fsm.State);

        var prefab = Zombie(1);
        // Health 1000 keeps the zombie alive through the twenty shots below.
        prefab.GetComponent<vp_DamageHandler>().MaxHealth = 1000;
        var zombie = Spawn<ZombieOptimized>(prefab, -8);
        Run(1.5f);
        Assert.Equal(G.Shoot, gunner.fsm.State);
        Assert.True(gunner.GetComponent<Animator>().GetBool("shoot"));
        // Twenty ShootEnemy messages at rifle Damage 4 remove 80 health: 1000 - 80 = 920.
        for (int i = 0; i < 20; i++) gunner.SendMessage("ShootEnemy");
        Assert.Equal(920, zombie.GetComponent<vp_DamageHandler>().CurrentHealth);
        Run(0.1f);
        // After the burst the gunner is expected to be reloading; FinishReload ends the reload.
        Assert.True(gunner.GetComponent<Animator>().GetBool("reload"));
        gunner.SendMessage("FinishReload");
        Assert.False(gunner.GetComponent<Animator>().GetBool("reload"));
        // With the zombie dead, the next ShootEnemy is expected to hit the Hull enemy through its
        // child collider, logged once as Hull takes.
        Hull(gunner);
        zombie.GetComponent<vp_DamageHandler>().CurrentHealth = 0;
        Run(2);
        gunner.SendMessage("ShootEnemy");
        Once("Hull takes");

        // One point of damage should play a hit clip. Zero health should switch to Die, play a
        // death clip and clear slot 2 in both team arrays. Unity's == null is used to detect the
        // destroyed controller and rifle.
        gunner.GetComponent<vp_DamageHandler>().Damage(1);
        Run(0.1f);
        Once("plays ouch");
        gunner.GetComponent<vp_DamageHandler>().CurrentHealth = 0;
        Run(0.1f);
        Assert.Equal(G.Die, gunner.fsm.State);
        Once("plays scream");
        Assert.Null(team.team[2]);
        Assert.True(team.controllers[2] == null);
        Assert.True(gunner.GetComponentInChildren<RifleAI>() == null);
    }

    [Fact]
    public void Coward_gunner_flees_a_zombie_that_comes_close()
    {
        var player = Player();
        var gunner = Gunner(true);
        // Gunner and player share z -10 and the zombie appears at -8. That is 2 units away, inside
        // distanceScared 3, so the coward flees and within 1.2 s is more than 5 units from that
        // spot.
        gunner.transform.position = player.transform.position = new Vector3(0, 0, -10);
        Spawn<ZombieOptimized>(Zombie(1), -8);
        Run(0.3f);
        Assert.Equal(G.Flee, gunner.fsm.State);
        Run(1.2f);
        Assert.True(Vector3.Distance(gunner.transform.position, new Vector3(0, 0, -8)) > 5);
    }

    [Fact]
    public void Dog_comes_only_when_bought_then_follows_barks_and_bites()
    {
        // Achievements gives the GameConstructor the ids a0 to a49, so the dog spawn's report
        // names a48.
        Achievements();
        Player();
        var prefab = Prefab("Dog");
        prefab.AddComponent<NavMeshAgent>();
        prefab.AddComponent<Animator>();
        prefab.AddComponent<AudioSource>();
        var teeth = prefab.AddComponent<vp_Shooter>();
        teeth.Damage = 3;
        teeth.Range = 2;
        var dog = prefab.AddComponent<MyDog>();
        dog.distanceFollow = 4;
        dog.distanceUnfollow = 2;
        dog.distanceAttack = 1.5f;
        dog.attackSounds = dog.idleSounds = Clips("woof");
        var nose = Obj("Search", prefab).AddComponent<MySearch>();
        nose.viewDistance = 6;
        nose.searchLayer = 1 << ZombieLayer;

        // ImportantValues starts as zeros, so this spawner is expected to spawn no dog. Once index
        // 1 is set to 1, the second spawner spawns exactly one dog, destroys itself and reports
        // the achievement once.
        var unpaid = Obj("DogSpawner").AddComponent<MyDogSpawner>();
        unpaid.dog = prefab;
        Run(0.1f);
        Assert.Empty(Object.FindObjectsOfType<MyDog>());
        CloudVariables.ImportantValues[1] = 1;
        var paid = Obj("DogSpawner").AddComponent<MyDogSpawner>();
        paid.dog = prefab;
        paid.transform.position = new Vector3(0, 0, -10);
        Run(0.1f);
        Assert.True(paid == null);
        Once("Social.ReportProgress a48 ");
        var spawned = Object.FindObjectsOfType<MyDog>().Single();
        Run(0.1f);
        // The dog at z -10 is beyond distanceFollow 4 from the player, so it follows and then
        // idles. Over ten idle seconds it is expected to bark at least once.
        Assert.Equal(MyDog.States.Follow, spawned.fsm.State);
        Run(3);
        Assert.Equal(MyDog.States.Idle, spawned.fsm.State);
        Run(10);
        Assert.True(Count("plays woof") > 0);

        // A zombie at z -6 comes within the nose's viewDistance 6. One Attack with teeth Damage 3
        // takes it from 10 to 7 health.
        var zombie = Spawn<ZombieOptimized>(Zombie(1), -6);
        Run(2);
        Assert.Equal(MyDog.States.Attack, spawned.fsm.State);
        spawned.Attack();
        Assert.Equal(7, zombie.GetComponent<vp_DamageHandler>().CurrentHealth);
        // With the zombie dead, the dog's next Attack is expected to reach the Hull enemy.
        Hull(spawned);
        zombie.GetComponent<vp_DamageHandler>().CurrentHealth = 0;
        Run(2);
        spawned.Attack();
        Once("Hull takes");
    }
}
