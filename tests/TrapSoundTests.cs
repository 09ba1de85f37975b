/*
 * Drives sound and trap components through timed sequences. The danger music steps through its
 * states as an enemy collider appears and is destroyed. A buzz saw and a darts trap run through
 * their start delays and reload. AudioSources change time, pitch and volume at random or through a
 * trigger. A companion voice keeps its cooldown, and dying zombies share a limited number of blood
 * stains. Every assertion marks the point in Run time where a state or position is expected.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using M = MyDangerMusic.States;

public class TrapSoundTests : Scene
{
    [Fact]
    public void Danger_music_comes_in_loops_while_enemies_are_near_and_goes_out_when_they_leave()
    {
        // The preference is stored before the music component is added, so it is already in place
        // on its first frame.
        PlayerPrefs.SetInt("MusicGameplay", 1);
        var go = Obj("Music");
        var source = go.AddComponent<AudioSource>();
        var music = go.AddComponent<MyDangerMusic>();
        music.inLoops = Clips("in");
        music.mainLoops = Clips("main");
        music.outLoops = Clips("out");
        // This is a layer mask, one bit shifted to ZombieLayer, which matches the layer the enemy
        // is given below.
        music.enemyLayer = 1 << ZombieLayer;
        Run(2);
        Assert.Equal(M.Idle, music.fsm.State);
        var enemy = Obj("Enemy");
        enemy.layer = ZombieLayer;
        enemy.AddComponent<BoxCollider>();
        enemy.transform.position = new Vector3(0, 0, 15);
        // With an enemy collider on the masked layer 15 units away, the music moves from Idle to
        // the looping In state within 1.2 seconds. Each further second then moves it one step,
        // from In to Main and later to Out and Idle. Main holds while the enemy exists.
        Run(1.2f);
        Assert.Equal(M.In, music.fsm.State);
        Assert.True(source.loop);
        Run(1);
        Assert.Equal(M.Main, music.fsm.State);
        Assert.Equal("main", source.clip.name);
        Run(1);
        Assert.Equal(M.Main, music.fsm.State);
        Object.Destroy(enemy);
        Run(1);
        Assert.Equal(M.Out, music.fsm.State);
        Assert.Equal("out", source.clip.name);
        Run(1);
        Assert.Equal(M.Idle, music.fsm.State);
        // Back in Idle the source must be stopped and its loop flag cleared.
        Assert.False(source.isPlaying);
        Assert.False(source.loop);
    }

    [Fact]
    public void Buzz_saw_swings_side_to_side_and_darts_fly_reload_and_fire_again()
    {
        var saw = Obj("BuzzSaw");
        // The saw stays inactive while startDelay and sawSpeed are set, so both values are in
        // place when it is activated.
        saw.SetActive(false);
        var blade = Obj("Blade", saw).transform;
        var buzz = saw.AddComponent<MyBuzzSaw>();
        buzz.startDelay = 1;
        buzz.sawSpeed = 5.4f;
        saw.SetActive(true);
        var trap = Obj("Darts");
        trap.AddComponent<AudioSource>();
        var arrows = Obj("Arrows", trap).transform;
        var darts = trap.AddComponent<MyDartsTrap>();
        darts.startDelay = 1;
        darts.arrowSpeed = 2;
        darts.reloadSpeed = 1;
        darts.afterReloadDelay = 0.5f;
        darts.shotSound = Clips("dart")[0];

        Run(1);
        // After one second the blade and arrows are still at rest because of the one second start
        // delay. After a second more, the blade is at 5.4 and the arrows are near 2, which is
        // sawSpeed and arrowSpeed times one second of motion.
        Assert.Equal(0, blade.localPosition.x, 2);
        Assert.Equal(0, arrows.localPosition.z, 2);
        Run(1);
        Assert.Equal(5.4f, blade.localPosition.x, 1);
        Assert.InRange(arrows.localPosition.z, 1.8f, 2);
        Run(0.2f);
        // Only 0.2 seconds later the arrows are back at -0.5, behind their start, and the blade
        // has turned and is below 5.
        Assert.Equal(-0.5f, arrows.localPosition.z, 2);
        Assert.True(blade.localPosition.x < 5);
        // After 0.6 more seconds, with reloadSpeed 1 and afterReloadDelay 0.5, the dart sound has
        // played once. The arrows are moving forward from -0.5 again.
        Run(0.6f);
        Once("plays dart");
        Assert.True(arrows.localPosition.z > -0.5f);
    }

    [Fact]
    public void Random_sound_plays_bits_of_its_clip_and_creepy_kids_fade_after_the_player_leaves()
    {
        var go = Obj("Crows");
        var crows = go.AddComponent<AudioSource>();
        crows.clip = Clips("crows", 2)[0];
        var random = go.AddComponent<soundRandom>();
        random.randomSound = crows;
        random.SoundTimeMax = 5;
        random.PauseTimeMin = random.PauseTimeMax = 1;
        random.PitchMin = 0.9f;
        random.PitchMax = 1.1f;
        // With a fixed one second pause, 2.5 seconds allow three plays. SoundTimeMax set to 5 is
        // expected to end at 1.9 for this clip. The start time and pitch must stay inside their
        // set ranges.
        Run(2.5f);
        Assert.Equal(3, Count("plays crows"));
        Assert.Equal(1.9f, random.SoundTimeMax, 3);
        Assert.InRange(crows.time, 0, 1.9f);
        Assert.InRange(crows.pitch, 0.9f, 1.1f);

        var kids = Obj("Kids").AddComponent<AudioSource>();
        var trigger = Obj("Creepy").AddComponent<creepyTrigger>();
        trigger.creepyKids = kids;
        Run(0.1f);
        trigger.SendMessage("OnTriggerEnter");
        Assert.True(kids.isPlaying);
        // Volume reaches 1 after a second inside the trigger. Half a second after leaving it,
        // volume is 0.5, a fade of 1 per second.
        Run(1);
        Assert.Equal(1, kids.volume);
        trigger.SendMessage("OnTriggerExit");
        Run(0.5f);
        Assert.Equal(0.5f, kids.volume, 2);
    }

    [Fact]
    public void Companion_voice_waits_out_its_cooldown_unless_urgent()
    {
        var go = Obj("Voice");
        go.AddComponent<AudioSource>();
        var voice = go.AddComponent<MyCompanionAudioSource>();
        voice.cooldownTime = 1;
        Run(0.1f);
        // Both ordinary hits fall inside the one second cooldown, so only the first plays. The
        // urgent death sound plays anyway.
        voice.MakeSound(Clips("hit")[0], false);
        voice.MakeSound(Clips("hit")[0], false);
        voice.MakeSound(Clips("death")[0], true);
        Once("plays hit");
        Once("plays death");
        Run(1.1f);
        // After 1.1 seconds the cooldown has passed, so this hit becomes the second one played.
        voice.MakeSound(Clips("hit")[0], false);
        Assert.Equal(2, Count("plays hit"));
    }

    [Fact]
    public void Dead_zombie_pools_blood_while_stains_are_free_and_a_faded_stain_frees_its_place()
    {
        Player();
        var limit = Obj("Pool", tag: "Pool").AddComponent<MyBloodStainLimit>();
        // There is one free stain for two deaths. One dead zombie takes it, leaving 0, and the
        // other gets none.
        limit.freeStains = 1;
        var stain = Prefab("Stain");
        stain.AddComponent<MeshRenderer>();
        var fade = stain.AddComponent<MyBloodStain>();
        fade.redTime = 1;
        fade.redSpeed = 1;
        fade.transparentSpeed = 1;
        var prefab = Zombie(1);
        prefab.GetComponent<vp_DamageHandler>().MinDeathDelay = 2;
        var pool = prefab.AddComponent<MyBloodPool>();
        pool.bloodStain = stain;
        pool.bloodScreen = Obj("BloodScreen", prefab);
        pool.bloodScreen.SetActive(false);
        var a = Spawn<ZombieOptimized>(prefab, 10);
        var b = Spawn<ZombieOptimized>(prefab, 10, 3);
        a.GetComponent<vp_DamageHandler>().Damage(10);
        b.GetComponent<vp_DamageHandler>().Damage(10);
        Run(0.1f);
        Assert.True(a.GetComponent<MyBloodPool>().bloodScreen.activeSelf);
        Run(1.1f);
        var stains = Object.FindObjectsOfType<MyBloodStain>();
        Assert.Single(stains);
        Assert.Equal(0, limit.freeStains);
        // A _Cutoff below 1 shows the stain has started turning transparent after its one second
        // red time.
        Assert.True(stains[0].GetComponent<Renderer>().material.GetFloat("_Cutoff") < 1);
        // Two seconds later the faded stain is gone and its place is returned, so freeStains is
        // back to 1.
        Run(2);
        Assert.Empty(Object.FindObjectsOfType<MyBloodStain>());
        Assert.Equal(1, limit.freeStains);
    }
}
