/*
 * Shared base for the scene tests: each one gets a reset engine and zeroed cloud values, a
 * captured log, and builders for objects, prefabs, the player with its team, zombies and audio
 * clips. Builders return objects or components that tests wire further before Run advances frames.
 * Player has to run before anything reads team, because it creates the TeamSwitchAdvanced and
 * fills slot 0. Dispose then checks the log for exceptions unless exceptionExpected is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyneVik.GameConstructor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world, builds its scene from the game's components and runs frames.
// An exception logged by a script fails the test.
public abstract class Scene : IDisposable
{
    /// <summary>
    /// User layers for the player's side and for zombies; search masks are built from them, as in 1
    /// &lt;&lt; ZombieLayer.
    /// </summary>
    protected const int PlayerLayer = 8, ZombieLayer = 9;
    /// <summary>
    /// Every message Unity logs during the test, in order. Count and Once search it by substring.
    /// </summary>
    protected readonly List<string> log = new List<string>();
    /// <summary>
    /// Set by a test that logs an exception on purpose, so Dispose skips the exception check.
    /// </summary>
    protected bool exceptionExpected;
    /// <summary>
    /// Assigned by Player, so it stays null until Player is called.
    /// </summary>
    protected TeamSwitchAdvanced team;
    readonly GameObject prefabs;

    protected Scene()
    {
        Engine.Reset();
        // Three zeroed values. The store and shop tests use index 1 for the dog and index 2 for
        // the guns.
        CloudVariables.ImportantValues = new int[3];
        // Exceptions get an EXCEPTION prefix plus their stack trace so Dispose can find them;
        // other log types keep only the message.
        Application.logMessageReceived += (message, trace, type) => log.Add(type == LogType.Exception ? "EXCEPTION " + message + trace : message);
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
    }

    public void Dispose()
    {
        if (!exceptionExpected) Assert.DoesNotContain(log, l => l.StartsWith("EXCEPTION"));
    }

    protected static void Run(float seconds, float step = 0.05f)
    {
        // The frame count is rounded, not truncated, because float division can land just under a
        // whole number. Run(1.9f) gives 38 frames of 0.05 s and Run(180, 1) gives 180 one-second
        // frames. A span under half a step runs no frame at all.
        for (int i = (int)Math.Round(seconds / step); i > 0; i--) Engine.Frame(step);
    }

    /// <summary>
    /// Matches by substring, so a prefix such as Hull takes also counts longer messages.
    /// </summary>
    protected int Count(string text) { return log.Count(l => l.Contains(text)); }
    protected void Once(string text) { Assert.Equal(1, Count(text)); }

    /// <summary>
    /// Creates a named, tagged object, optionally parented. Objects parented to the inactive prefab
    /// holder stay inactive with it.
    /// </summary>
    protected static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    // Prefabs stay out of the scene, under an inactive holder, until they are instantiated.
    protected GameObject Prefab(string name) { return Obj(name, prefabs); }

    /// <summary>
    /// Instantiates at (x, 0, z) with no rotation and returns the requested component from the
    /// copy, not from the prefab.
    /// </summary>
    protected static T Spawn<T>(GameObject prefab, float z, float x = 0)
    {
        return Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity).GetComponent<T>();
    }

    protected static AudioClip[] Clips(string name, float seconds = 1)
    {
        // seconds * 1000 mono samples at 1000 Hz make a clip lasting the requested seconds. Its
        // name is what play lines such as plays woof show.
        return new[] { AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false) };
    }

    // The game's settings: achievement i has the id "a<i>".
    protected static void Achievements()
    {
        Obj("GameConstructor").AddComponent<GameConstructor>().gpGamesAchievementIds = Enumerable.Range(0, 50).Select(i => "a" + i).ToArray();
    }

    // The player, with health 100, a weapon and a gun, leading the team.
    protected GameObject Player(string weapon = "8TommyGun")
    {
        var player = Obj("Player", tag: "Player");
        player.layer = PlayerLayer;
        // The box collider lets triggers and searches detect the player. The weapon object is a
        // child named after the weapon string, and the HUD tests change that name, as with
        // 8TommyGun.
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var health = player.AddComponent<vp_DamageHandler>();
        health.MaxHealth = health.CurrentHealth = 100;
        player.AddComponent<vp_FPWeaponHandler>().CurrentWeapon = Obj(weapon, player).AddComponent<vp_Weapon>();
        player.AddComponent<vp_FPPlayerEventHandler>();
        player.AddComponent<vp_Shooter>().Damage = 5;
        // Each call creates a new team with the player in slot 0 and companion slots 1 and 2
        // empty.
        team = Obj("TeamSwitch", tag: "TeamSwitch").AddComponent<TeamSwitchAdvanced>();
        team.team = new[] { player, null, null };
        team.controllers = new[] { player, null, null };
        return player;
    }

    protected static void Shoot(GameObject player, Component target)
    {
        // Turns the player toward the target before firing so that the shot travels along that
        // line.
        player.transform.LookAt(target.transform.position);
        player.GetComponent<vp_Shooter>().TryFire();
    }

    // An enemy beside a companion, with its collider on a child.
    protected static void Hull(Component companion)
    {
        var hull = Obj("Hull");
        hull.AddComponent<vp_DamageHandler>();
        Obj("Hit", hull).AddComponent<BoxCollider>().gameObject.layer = ZombieLayer;
        hull.transform.position = companion.transform.position + new Vector3(1, 0, 0);
    }

    // A zombie's body: collider, agent, animator, sound, health 10, claws, eyes (child 0), skin (child 1).
    protected GameObject Body(string name, float viewDistance = 20)
    {
        var zombie = Prefab(name);
        // ZombieLayer matches the companions' search masks, while the zombie's own eyes look only
        // for PlayerLayer.
        zombie.layer = ZombieLayer;
        zombie.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        zombie.AddComponent<NavMeshAgent>();
        zombie.AddComponent<Animator>();
        zombie.AddComponent<AudioSource>();
        var health = zombie.AddComponent<vp_DamageHandler>();
        health.MaxHealth = 10;
        health.MinDeathDelay = 10;
        var claws = zombie.AddComponent<vp_Shooter>();
        claws.Damage = 10;
        claws.Range = 2;
        var eyes = Obj("Search", zombie).AddComponent<MySearch>();
        eyes.viewDistance = viewDistance;
        eyes.searchLayer = 1 << PlayerLayer;
        Obj("Skin", zombie).AddComponent<MeshRenderer>();
        return zombie;
    }

    protected GameObject Zombie(float viewDistance = 20)
    {
        var zombie = Body("Zombie", viewDistance);
        var brain = zombie.AddComponent<ZombieOptimized>();
        // A fast zombie with attackDistance 1.5 and one growl clip shared by its attack, detect
        // and death sounds.
        brain.fast = true;
        brain.attackDistance = 1.5f;
        brain.attackClips = brain.detectClips = brain.deathClips = Clips("growl");
        return zombie;
    }
}
