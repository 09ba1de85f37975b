/*
 * Builds small level scenes around the player and checks HUD text, the auto-aim toggle, the heal
 * button, menu loading, the route arrow, hints, the level exit, trigger activators and donate
 * buttons. Most checks send Unity messages such as OnMouseDown or OnTriggerEnter directly instead
 * of simulating input. They then run a few frames and compare text, active flags, PlayerPrefs
 * values or matched log lines. Two tests set Time.timeScale to 0 to show that menu and donate code
 * still respond.
 */
using CyneVik.Utils;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : Scene
{
    [Fact]
    public void Ammo_and_health_counters_show_the_players_weapon_and_health()
    {
        var player = Player();
        var weapon = player.GetComponent<vp_FPWeaponHandler>().CurrentWeapon;
        // Ammo 7 and clip 30 are expected to read 7/30. After 57.5 damage, a health of 42.5 out of
        // 100 is expected to read 43%.
        weapon.AmmoCount = 7;
        weapon.ClipCount = 30;
        var ammo = Obj("Ammo");
        var text = Obj("Text", ammo).AddComponent<TextMesh>();
        ammo.AddComponent<MyAmmoInfo>().handler = player.GetComponent<vp_FPPlayerEventHandler>();
        var health = Obj("Health").AddComponent<TextMesh>();
        health.gameObject.AddComponent<MyHealthInfo>().handler = ammo.GetComponent<MyAmmoInfo>().handler;
        player.GetComponent<vp_DamageHandler>().Damage(57.5f);
        Run(0.1f);
        Assert.Equal("7/30", text.text);
        Assert.Equal("43%", health.text);
        // The weapon name decides the format. For 12Knife the ammo text is a single space; for
        // 11GrenadeThrow it is the one number 37, the sum 7 + 30.
        weapon.name = "12Knife";
        Run(0.1f);
        Assert.Equal(" ", text.text);
        weapon.name = "11GrenadeThrow";
        Run(0.1f);
        Assert.Equal("37", text.text);
    }

    [Fact]
    public void Auto_aim_toggle_flips_the_setting_the_crosshair_and_its_checkmark_and_buttons_click()
    {
        // The click sound comes from an AudioSource on the button's parent panel, which the assert
        // finds with GetComponentInParent.
        var click = Obj("Click", Obj("Panel")).AddComponent<MyButtonClick>();
        click.transform.parent.gameObject.AddComponent<AudioSource>();
        var crosshair = Obj("Crosshair", tag: "Crosshair").AddComponent<vp_UICrosshair>();
        // AutoAim 1, read at start, should turn on the crosshair's assisted targeting and the
        // checkmark. One OnMouseDown writes 0 and turns both off.
        PlayerPrefs.SetInt("AutoAim", 1);
        var toggle = Obj("AutoAim");
        Obj("Box", toggle);
        var check = Obj("Checkmark", toggle);
        toggle.AddComponent<MyAutoAimToggle>();
        Run(0.1f);
        Assert.True(crosshair.AssistedTargeting && check.activeSelf);
        toggle.SendMessage("OnMouseDown");
        Assert.Equal(0, PlayerPrefs.GetInt("AutoAim"));
        Assert.False(crosshair.AssistedTargeting || check.activeSelf);
        click.SendMessage("OnMouseDown");
        Assert.True(click.GetComponentInParent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// Places a UI camera at (100, 0, -10), facing +z by default, so the heal button at (100, 0, 0)
    /// sits 10 units in front of it, apart from the rest of the scene.
    /// </summary>
    MyHealButton HealButton()
    {
        var camera = Obj("UICamera", tag: "UICamera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(100, 0, -10);
        var button = Obj("Heal");
        button.transform.position = new Vector3(100, 0, 0);
        button.AddComponent<BoxCollider>();
        button.AddComponent<SpriteRenderer>();
        return button.AddComponent<MyHealButton>();
    }

    [Fact]
    public void Heal_button_shows_while_the_player_is_hurt_and_a_click_or_second_finger_heals()
    {
        var heal = HealButton();
        var player = Player();
        player.AddComponent<My_FPPlayer>().healButton = heal;
        var health = player.GetComponent<vp_DamageHandler>();
        Run(0.1f);
        // At full health the button is expected hidden. 30 damage shows it with sprite and
        // collider enabled, and a click restores health to 100 and hides it.
        Assert.False(heal.active || heal.GetComponent<SpriteRenderer>().enabled);
        health.Damage(30);
        Run(0.1f);
        Assert.True(heal.active && heal.GetComponent<SpriteRenderer>().enabled && heal.GetComponent<BoxCollider>().enabled);
        heal.SendMessage("OnMouseDown");
        Assert.Equal(100, health.CurrentHealth);
        Assert.False(heal.active);
        health.Damage(30);
        Run(0.1f);
        // A second touch in its Began phase, while the first is held, is expected to heal in the
        // same way without a click.
        Input.touches = new[] { new Touch { phase = TouchPhase.Stationary }, new Touch { phase = TouchPhase.Began } };
        Run(0.05f);
        Assert.Equal(100, health.CurrentHealth);
        Assert.False(heal.active);
    }

    /// <summary>
    /// Creates the tagged canvas with an inactive loading-screen child, which level and menu code
    /// are expected to switch on.
    /// </summary>
    MyLoadingScreen Canvas()
    {
        var canvas = Obj("Canvas", tag: "Canvas").AddComponent<MyLoadingScreen>();
        canvas.loadingScreen = Obj("Loading", canvas.gameObject);
        canvas.loadingScreen.SetActive(false);
        return canvas;
    }

    [Fact]
    public void Menu_button_reports_the_quit_shows_loading_and_loads_the_menu_once()
    {
        GameAnalytics.OnLevelStart("Level");
        var canvas = Canvas();
        Player().AddComponent<My_FPPlayer>().healButton = HealButton();
        var menu = Obj("Menu").AddComponent<MyGotoMenuButton>();
        // A paused timeScale is expected to be set back to 1. Two clicks must still produce only
        // one quit report and one scene load.
        Time.timeScale = 0;
        menu.SendMessage("OnMouseDown");
        menu.SendMessage("OnMouseDown");
        Once("AppMetrica Level {\"type\":\"quit\",\"name\":\"Level\"}");
        Assert.Equal(1, Time.timeScale);
        Assert.True(canvas.loadingScreen.activeSelf);
        Once("SceneManager.LoadScene Menu");
    }

    [Fact]
    public void Arrow_leads_the_player_from_point_to_point()
    {
        var player = Player();
        // The arrow stays at the origin. The first point lies straight ahead along +z, so
        // forward.z is 1. Moving the player to z 9 puts it 1 unit from that point, inside distance
        // 2, so the goal becomes the last point at (10, 0, 10), whose direction from the origin is
        // (0.707, 0, 0.707).
        var arrow = Obj("Arrow", tag: "Arrow").AddComponent<MyArrowGoal>();
        var route = Obj("Route");
        var first = Obj("First", route).AddComponent<MyLevelNavigationPoint>();
        first.transform.position = new Vector3(0, 0, 10);
        first.distance = 2;
        var last = Obj("Last", route).AddComponent<MyLevelNavigationPoint>();
        last.transform.position = new Vector3(10, 0, 10);
        route.AddComponent<MyLevelNavigation>();
        Run(0.1f);
        Assert.Same(first.transform, arrow.goal);
        Assert.Equal(1, arrow.transform.forward.z, 3);
        player.transform.position = new Vector3(0, 0, 9);
        Run(0.2f);
        Assert.Same(last.transform, arrow.goal);
        Assert.Equal(0.707f, arrow.transform.forward.x, 2);
    }

    [Fact]
    public void Hint_trigger_shows_its_hint_alone_in_the_players_language_then_hides_it()
    {
        var player = Player();
        var hints = Obj("Hints", tag: "Hints");
        var other = Obj("Hint1", hints);
        var hint = Obj("Hint2", hints);
        var line = Obj("Line", hint).AddComponent<TextMesh>();
        var text = hint.AddComponent<MyHintText>();
        // The escaped \n in these source strings is expected to become a real line break in the
        // TextMesh.
        text.textEnglish = "Find\\nthe car";
        text.textRussian = "Найди\\nмашину";
        var trigger = Obj("Trigger").AddComponent<MyHintTrigger>();
        trigger.hintNum = 2;
        trigger.seconds = 3;
        trigger.selfDestroy = true;
        Run(0.1f);
        Assert.Equal("Find\nthe car", line.text);
        PlayerPrefs.SetString("Language", "Russian");
        // The copy is made after the language switch, so its text is expected in Russian while the
        // first hint keeps English.
        var russian = Object.Instantiate(hint).GetComponentInChildren<TextMesh>();
        // A collider that is not the player's leaves the other hint alone. The player's collider
        // hides it, and after seconds 3 the trigger hides its own hint and, with selfDestroy, is
        // destroyed.
        trigger.SendMessage("OnTriggerEnter", other.AddComponent<BoxCollider>());
        Assert.True(other.activeSelf);
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.False(other.activeSelf);
        Run(3.1f);
        Assert.Equal("Найди\nмашину", russian.text);
        Assert.False(hint.activeSelf);
        Assert.True(trigger == null);
    }

    [Fact]
    public void Level_ends_only_with_the_whole_team_at_the_exit()
    {
        GameAnalytics.OnLevelStart("Level");
        var canvas = Canvas();
        canvas.endVideo = Obj("EndVideo");
        canvas.endVideo.SetActive(false);
        canvas.endVideoLength = 2;
        var hints = Obj("Hints", tag: "Hints");
        // Eleven inactive hints, so child index 10 exists for the exit to show.
        for (int i = 0; i < 11; i++) Obj("Hint" + i, hints).SetActive(false);
        var player = Player();
        var exit = Obj("Exit").AddComponent<MyGameEnd>();
        exit.teamLayer = 1 << PlayerLayer;
        // With only the player on the team layer, the first entry is expected to show hint 10 and
        // keep the level going. After Mate adds a second collider on that layer, the next entry is
        // expected to start the end video and drop the gate.
        exit.teamSize = 0;
        exit.blockingObject = Obj("Gate");
        Run(0.1f);
        exit.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.True(hints.transform.GetChild(10).gameObject.activeSelf);
        var mate = Obj("Mate");
        mate.layer = PlayerLayer;
        mate.AddComponent<BoxCollider>();
        exit.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.True(canvas.endVideo.activeSelf);
        Assert.False(exit.blockingObject.activeSelf);
        // 2.1 s covers endVideoLength 2. After it, the finish is reported once and the menu is
        // loaded once.
        Run(2.1f);
        Once("AppMetrica Level {\"type\":\"finish\",\"name\":\"Level\"}");
        Once("SceneManager.LoadScene Menu");
    }

    [Fact]
    public void Activator_deactivator_and_companion_kill_act_on_the_player_and_in_time()
    {
        var player = Player();
        var sign = Obj("Sign").AddComponent<SpriteRenderer>();
        var label = Obj("Label").AddComponent<TextMesh>();
        var activator = Obj("Activator").AddComponent<MyActivator>();
        activator.sprites = new[] { sign };
        activator.texts = new[] { label };
        var wall = Obj("Wall");
        Obj("Deactivator").AddComponent<MyDeactivator>().oo = new[] { wall };
        var mate = Obj("Mate");
        var health = mate.AddComponent<vp_DamageHandler>();
        health.MaxHealth = health.CurrentHealth = 50;
        team.team[1] = mate;
        var kill = Obj("Kill").AddComponent<MyCompanionKill>();
        Run(0.1f);
        // Before any trigger the sign is off and the label is fully transparent. The player's
        // entry turns them on and opaque, and the companion kill drops the mate in slot 1 to 0
        // health at once.
        Assert.False(sign.enabled);
        Assert.Equal(0, label.color.a);
        activator.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        kill.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.True(sign.enabled);
        Assert.Equal(1, label.color.a);
        Assert.Equal(0, health.CurrentHealth);
        // After 1 s the activator is expected to be destroyed and the wall inactive. The mate
        // stays active until about 2.1 s, when it is hidden and the kill trigger is destroyed.
        Run(1);
        Assert.True(activator == null);
        Assert.False(wall.activeSelf);
        Assert.True(mate.activeSelf);
        Run(1.1f);
        Assert.False(mate.activeSelf);
        Assert.True(kill == null);
    }

    [Fact]
    public void Donate_buttons_thank_on_real_time_only_when_ads_are_off()
    {
        var thanks = Obj("Thanks");
        thanks.SetActive(false);
        var popup = Obj("Popup");
        var button = Obj("Donate").AddComponent<MyDonateGameplayButton>();
        button.thankYouPopup = thanks;
        button.parentPopup = popup;
        var menu = Obj("DonateMenu").AddComponent<MyDonateMenuButton>();
        menu.thankYou = thanks;
        menu.donatePopup = Obj("DonatePopup");
        menu.dogIcon = Obj("DogIcon");
        // With timeScale 0, any waiting these buttons do has to run on real time to finish within
        // the frames below.
        Time.timeScale = 0;
        PlayerPrefs.SetInt("ShowAds", 1);
        // ShowAds 1 is expected to log an error and keep the thanks popup hidden. With 0, both
        // buttons show thanks and close the donate popups and the dog icon.
        button.CheckAds();
        Run(0.2f);
        Once("Something is wrong");
        Assert.False(thanks.activeSelf);
        PlayerPrefs.SetInt("ShowAds", 0);
        button.CheckAds();
        menu.CheckAds();
        Run(0.2f);
        Assert.True(thanks.activeSelf);
        Assert.False(popup.activeSelf || menu.donatePopup.activeSelf || menu.dogIcon.activeSelf);
    }
}
