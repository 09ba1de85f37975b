// The start: does the engine's part for one small level. It builds what the level's scene would hold
// from the game's own components, runs 40 seconds of frames, hands out the animation events and the
// player's shots, and prints what the game did.
using System;
using System.Linq;
using CyneVik.GameConstructor;
using CyneVik.Utils;
using UnityEngine;

static class Program
{
    /// <summary>
    /// The zombie's MySearch mask is 1 &lt;&lt; 8 = 256, which matches only the player's layer.
    /// </summary>
    const int PlayerLayer = 8, ZombieLayer = 9;

    static void Main()
    {
        // Prints every log line with the game time, except lines containing "IsReady" or " plays
        // ", which the ad stub's IsReady and AudioSource.Play write.
        Application.logMessageReceived += (message, trace, type) =>
        {
            if (!message.Contains("IsReady") && !message.Contains(" plays ")) Console.WriteLine($"{Time.time,6:F2}  {type,-9} {message}");
        };
        // The final report reads this same key back.
        PlayerPrefs.SetInt("zombies", 48); // a player who has killed 48 zombies before
        AudioClip growl = AudioClip.Create("growl", 44100, 1, 44100, false);

        // Sets ids achievement_0 to achievement_49 for the indexes the game reports.
        new GameObject("GameConstructor").AddComponent<GameConstructor>().gpGamesAchievementIds =
            Enumerable.Range(0, 50).Select(i => "achievement_" + i).ToArray();
        new GameObject("GameAnalytics").AddComponent<GameAnalytics>();
        new GameObject("AdManager").AddComponent<AdManager>().unityAdGameId = "1234567";
        // MyBloodPool finds this object by its Pool tag, and its freeStains is printed at the end.
        new GameObject("Pool") { tag = "Pool" }.AddComponent<MyBloodStainLimit>();

        var player = new GameObject("Player") { tag = "Player", layer = PlayerLayer };
        // Gives the player a 1 by 2 by 1 box, so the zombies' searches and shots can hit it.
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var playerHealth = player.AddComponent<vp_DamageHandler>();
        playerHealth.MaxHealth = playerHealth.CurrentHealth = 100;
        var gun = new GameObject("8TommyGun");
        gun.transform.SetParent(player.transform);
        player.AddComponent<vp_FPWeaponHandler>().CurrentWeapon = gun.AddComponent<vp_Weapon>();
        var shooter = player.AddComponent<vp_Shooter>();
        shooter.Damage = 4;
        var team = new GameObject("TeamSwitch") { tag = "TeamSwitch" }.AddComponent<TeamSwitchAdvanced>();
        // num is left at 0, so slot 0, the player, is the member being controlled.
        team.team = new[] { player, null, null };
        team.controllers = new[] { player, null, null };

        // Prefabs are not in the scene: they stay under an inactive holder until instantiated.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var stain = Child("BloodStain", prefabs);
        stain.AddComponent<MeshRenderer>();
        var blood = stain.AddComponent<MyBloodStain>();
        blood.redTime = 2; blood.redSpeed = 1; blood.transparentSpeed = 0.5f;

        var zombie = Child("Zombie", prefabs);
        zombie.layer = ZombieLayer;
        zombie.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        zombie.AddComponent<NavMeshAgent>();
        zombie.AddComponent<Animator>();
        zombie.AddComponent<AudioSource>();
        var health = zombie.AddComponent<vp_DamageHandler>();
        // A zombie with health 10 takes three shots of damage 4: 10, 6, 2, then -2. At that point
        // it dies, 4 seconds later.
        health.MaxHealth = 10; health.MinDeathDelay = 4;
        var claws = zombie.AddComponent<vp_Shooter>();
        // A claw hit takes 10 of the player's 100 health, so it takes ten hits to kill the player.
        claws.Damage = 10; claws.Range = 2;
        var brain = zombie.AddComponent<ZombieOptimized>();
        brain.attackDistance = 1.5f;
        // All three lists share one array holding the growl clip.
        brain.attackClips = brain.detectClips = brain.deathClips = new[] { growl };
        var search = Child("Search", zombie).AddComponent<MySearch>();
        // The spawn stands 20 units from the player at the origin, which is within the view
        // distance of 30.
        search.viewDistance = 30; search.searchLayer = 1 << PlayerLayer;
        Child("Body", zombie).AddComponent<MeshRenderer>();
        var pool = zombie.AddComponent<MyBloodPool>();
        pool.bloodScreen = Child("BloodScreen", zombie);
        // Stays hidden until MyBloodPool.CallBloodScreen shows it.
        pool.bloodScreen.SetActive(false);
        pool.bloodStain = stain;

        var spawn = new GameObject("ZombieSpawn").AddComponent<GunshopZombieSpawn>();
        spawn.transform.position = new Vector3(0, 0, 20);
        spawn.zombieDefault = zombie;
        // The final report reads maxZombies and activeZombies back from the spawner.
        spawn.maxZombies = spawn.hazardCount = 3;
        spawn.startWait = 1; spawn.spawnWait = 2; spawn.waveWait = 5;
        spawn.church = true;

        int seen = 0;
        // 40 times 30 gives 1200 frames of 1/30 second each, which is 40 seconds of game time.
        for (int frame = 1; frame <= 40 * 30; frame++)
        {
            Engine.Frame(1f / 30);
            var zombies = UnityEngine.Object.FindObjectsOfType<ZombieOptimized>();
            // Compares against the largest count seen so far, so a zombie that disappears never
            // prints a line.
            if (zombies.Length > seen) Console.WriteLine($"{Time.time,6:F2}  -- a zombie comes out of the spawn, health {zombies.Last().GetComponent<vp_DamageHandler>().CurrentHealth:F1}");
            seen = Math.Max(seen, zombies.Length);
            // The steps below run on every 15th frame, which is twice a second. Each zombie in the
            // Attack state gets MeleeAttack, as an animation event would send it.
            if (frame % 15 != 0) continue;
            foreach (ZombieOptimized z in zombies)
                if (z.fsm.State == ZombieOptimized.States.Attack) z.SendMessage("MeleeAttack");
            // Picks the nearest zombie whose health is above zero.
            ZombieOptimized aim = zombies.Where(z => z.GetComponent<vp_DamageHandler>().CurrentHealth > 0)
                .OrderBy(z => Vector3.Distance(z.transform.position, player.transform.position)).FirstOrDefault();
            // Fires once a second, only when that zombie is closer than 4 units. Turning the
            // player first points the shooter's forward ray at it.
            if (aim != null && frame % 30 == 0 && Vector3.Distance(aim.transform.position, player.transform.position) < 4)
            {
                player.transform.LookAt(aim.transform.position);
                shooter.TryFire();
            }
            // Every 60 frames, which is every 2 seconds, prints each zombie's state and position,
            // the player's health and the number of blood stains.
            if (frame % 60 == 0)
                Console.WriteLine($"{Time.time,6:F2}  -- zombies: {string.Join(", ", zombies.Select(z => z.fsm.State + " at " + z.transform.position))}; player health {playerHealth.CurrentHealth}; blood stains {UnityEngine.Object.FindObjectsOfType<MyBloodStain>().Length}");
        }
        Application.Quit();

        Console.WriteLine();
        Console.WriteLine("Zombies killed: " + PlayerPrefs.GetInt("zombies") + ", with the tommy gun: " + PlayerPrefs.GetInt("tommyGun"));
        Console.WriteLine("Spawner: " + spawn.maxZombies + " left to spawn, " + spawn.activeZombies + " left to kill");
        Console.WriteLine("Player health: " + playerHealth.CurrentHealth);
        Console.WriteLine("Achievements: " + string.Join(", ", Social.achievements.Keys));
        Console.WriteLine("Free blood stains: " + GameObject.FindGameObjectWithTag("Pool").GetComponent<MyBloodStainLimit>().freeStains);
    }

    /// <summary>
    /// Creates a new object named name under parent's transform.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }
}
