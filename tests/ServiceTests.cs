/*
 * Checks the ad manager, start buttons, in-app purchases, shop buttons, analytics events and
 * platform bridges by calling their public entry points. Results are read back from the captured
 * log, PlayerPrefs and CloudVariables. Many results show only as log lines: AppMetrica lines for
 * analytics, Advertisement.Show lines for ads, Java lines for Android calls. Ads and Shop build
 * their component and run a short stretch of frames so its startup code finishes before a test
 * acts.
 */
using System;
using System.Linq;
using CyneVik.Ads;
using CyneVik.GameConstructor;
using CyneVik.Utils;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ServiceTests : Scene
{
    /// <summary>
    /// Gives the manager a game id and runs 0.1 s so its startup finishes before any ad is
    /// requested.
    /// </summary>
    AdManager Ads()
    {
        var ads = Obj("AdManager").AddComponent<AdManager>();
        ads.unityAdGameId = "1234";
        Run(0.1f);
        return ads;
    }

    /// <summary>
    /// Analytics lines in log order, so whole event sequences can be compared.
    /// </summary>
    string[] Reported() { return log.Where(l => l.StartsWith("AppMetrica")).ToArray(); }

    [Fact]
    public void Rewarded_video_waits_for_the_first_ad_delay_and_each_ad_reports_how_it_ended()
    {
        var ads = Ads();
        ads.ShowVideoRewarded();
        // The first request is refused until the first ad delay has passed; 180 one-second frames
        // move past it.
        Once("can not show video");
        Run(180, 1);
        ads.ShowVideoRewarded();
        Once("Advertisement.Show rewardedVideo: Finished");

        string result = null;
        // Each callback records how the ad ended. Advertisement.nextResult chooses the outcome of
        // the next show.
        AdManager.MyCallbackDeligate finished = () => result = "finished", failed = () => result = "failed", skipped = () => result = "skipped";
        ads.ShowVideoRewarded(finished, failed, skipped);
        Assert.Equal("finished", result);
        Advertisement.nextResult = ShowResult.Skipped;
        ads.ShowVideoSkippableOrFull(finished, failed, skipped);
        Assert.Equal("skipped", result);
        Advertisement.nextResult = ShowResult.Failed;
        ads.ShowVideoSkippableOrFull(finished, failed, skipped);
        Assert.Equal("failed", result);
        ads.ShowMoreAppsOrAd();
        // The two skippable shows and ShowMoreAppsOrAd log video. Rewarded shows log rewardedVideo
        // and do not match, which gives 3.
        Assert.Equal(3, Count("Advertisement.Show video"));
    }

    [Fact]
    public void Ad_before_quit_quits_when_the_ad_ends_and_at_once_the_second_time()
    {
        Assert.NotNull(GameAnalytics.Instance);
        var ads = Ads();
        // The first call shows a video, then quits and reports the session end once. The second
        // call quits again without another video or session report.
        ads.ShowAdBeforeQuit();
        Once("Advertisement.Show video");
        Once("Application.Quit");
        Once("AppMetrica Session finish");
        ads.ShowAdBeforeQuit();
        Once("Advertisement.Show video");
        Assert.Equal(2, Count("Application.Quit"));
        Once("AppMetrica Session finish");
    }

    /// <summary>
    /// Creates a popup under the canvas holding a start button whose Text label the ShowAdButton
    /// fills in.
    /// </summary>
    GameObject StartButton(GameObject canvas)
    {
        var popup = Obj("Popup", canvas);
        var button = Obj("Start", popup);
        button.AddComponent<Button>();
        Obj("Label", button).AddComponent<Text>();
        button.AddComponent<ShowAdButton>().popup = popup;
        return button;
    }

    [Fact]
    public void Start_button_is_named_by_language_and_ad_and_its_click_starts_the_game()
    {
        var canvas = Obj("Canvas", tag: "Canvas");
        var loading = canvas.AddComponent<MyLoadingScreen>().loadingScreen = Obj("Loading", canvas);
        loading.SetActive(false);
        // The plain button is made before the ad manager exists and before the language changes,
        // so it should read English and show no ad. The second button, made after both, should
        // read Russian and show an ad first.
        var plain = StartButton(canvas);
        Ads();
        PlayerPrefs.SetString("Language", "Russian");
        var withAd = StartButton(canvas);
        Run(0.1f);
        Assert.Equal("Start game", plain.GetComponentInChildren<Text>().text);
        Assert.Equal("Посмотреть рекламу и начать", withAd.GetComponentInChildren<Text>().text);

        // Both clicks load Level, hence two loads. Only the ad button shows a video and hides its
        // popup.
        plain.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, Count("Advertisement.Show"));
        withAd.GetComponent<Button>().onClick.Invoke();
        Once("Advertisement.Show video");
        Assert.False(withAd.activeInHierarchy);
        Assert.True(loading.activeSelf);
        Assert.Equal(2, Count("SceneManager.LoadScene Level"));
        // The loaded scene removes the canvas, while AdManager.Instance remains.
        Run(0.1f);
        Assert.True(canvas == null);
        Assert.NotNull(AdManager.Instance);
    }

    [Fact]
    public void Store_purchase_stays_unpaid_unless_paid_and_restores_only_on_apple()
    {
        var store = Obj("Store").AddComponent<InAppPurchase>();
        Run(0.1f);
        // Purchases are expected to fail until PayNextPurchase lets one through, and that purchase
        // sets index 1 of ImportantValues to 1.
        Once("OnInitialized: PASS");
        store.BuyConsumable();
        Once("OnPurchaseFailed: FAIL. Product: 'com.io_games.zic");
        Assert.Equal(0, CloudVariables.ImportantValues[1]);
        StoreController.PayNextPurchase();
        store.BuyConsumable();
        Assert.Equal(1, CloudVariables.ImportantValues[1]);
        // Restoring is refused until the platform is set to IPhonePlayer.
        store.RestorePurchases();
        Once("RestorePurchases FAIL. Not supported");
        Application.platform = RuntimePlatform.IPhonePlayer;
        store.RestorePurchases();
        Once("RestorePurchases continuing: True");
    }

    MyInAppPurchaseController Shop()
    {
        // Each button has Price at child 0 and an inactive Bought at child 1, and Bought below
        // reads them by index.
        GameObject Button(string name)
        {
            var button = Obj(name);
            Obj("Price", button);
            Obj("Bought", button).SetActive(false);
            button.AddComponent<IAPButton>();
            return button;
        }
        var shop = Obj("Shop").AddComponent<MyInAppPurchaseController>();
        shop.buttonDog = Button("Dog");
        shop.buttonGuns = Button("Guns");
        shop.buttonDogAndGuns = Button("DogAndGuns");
        Run(0.1f);
        return shop;
    }

    static bool Bought(GameObject button)
    {
        // A button counts as bought when its price is hidden and its Bought child is shown. Its
        // IAPButton must then be disabled, and enabled otherwise; the assert ties the two signs
        // together.
        bool bought = !button.transform.GetChild(0).gameObject.activeSelf && button.transform.GetChild(1).gameObject.activeSelf;
        Assert.Equal(bought, !button.GetComponent<IAPButton>().enabled);
        return bought;
    }

    [Fact]
    public void Buying_the_dog_then_the_guns_saves_them_and_marks_their_buttons_bought()
    {
        var shop = Shop();
        shop.BuyDog();
        // ImportantValues is saved comma-joined. The dog sets index 1, giving 0,1,0, and the guns
        // set index 2, giving 0,1,1. The combined button is marked bought only once both are set.
        Assert.Equal("0,1,0", PlayerPrefs.GetString("ImportantValues"));
        Assert.True(Bought(shop.buttonDog));
        Assert.False(Bought(shop.buttonDogAndGuns));
        shop.BuyGuns();
        Assert.Equal("0,1,1", PlayerPrefs.GetString("ImportantValues"));
        Assert.True(Bought(shop.buttonGuns));
        Assert.True(Bought(shop.buttonDogAndGuns));
    }

    [Fact]
    public void Periodic_check_marks_what_the_saved_values_say_was_bought()
    {
        var shop = Shop();
        // Changing the values directly, without a purchase, is expected to be picked up within one
        // second by the shop's periodic check.
        CloudVariables.ImportantValues[2] = 1;
        Run(1);
        Assert.True(Bought(shop.buttonGuns));
        Assert.False(Bought(shop.buttonDog));
        CloudVariables.ImportantValues[1] = 1;
        Run(1);
        Assert.True(Bought(shop.buttonDog));
        Assert.True(Bought(shop.buttonDogAndGuns));
    }

    [Fact]
    public void Session_start_device_info_once_scene_loads_and_exceptions_are_reported()
    {
        // GameAnalytics.Instance exists without any object adding it. It survives a scene load,
        // and the load is reported once.
        Assert.NotNull(GameAnalytics.Instance);
        Run(0.1f);
        SceneManager.LoadScene("Level");
        Run(0.1f);
        Assert.NotNull(GameAnalytics.Instance);
        Once("AppMetrica Scene loaded {\"name\":\"Level\"}");
        // The exception logged next is intended, so Dispose must not fail on it.
        exceptionExpected = true;
        Debug.LogException(new InvalidOperationException("boom"));
        Once("AppMetrica Exception {\"condition\":\"InvalidOperationException: boom\"");
        // A second GameAnalytics component is expected to be destroyed at once.
        Assert.True(Obj("Again").AddComponent<GameAnalytics>() == null);
        Run(0.1f);
        Once("AppMetrica Session start {\"appVersion\":\"1.0\",\"bundleIdentifier\":\"com.io_games.zic\"");
        Once("AppMetrica Device info {\"deviceModel\":\"n/a\",\"deviceName\":\"" + Environment.MachineName);
    }

    [Fact]
    public void Level_events_follow_a_level_start_and_reserved_names_are_refused()
    {
        // Whatever the quit with no level started logs is cleared, so only the later lines are
        // compared. A finish with no level name only logs a warning.
        GameAnalytics.OnLevelQuit();
        log.Clear();
        GameAnalytics.OnLevelFinish();
        Once("GameAnalytics Warning: Имя уровня пустое!");
        GameAnalytics.OnLevelStart(3);
        GameAnalytics.OnLevelCustomEvent("boss", GameAnalytics.Data("hp", 5));
        // fail is a reserved level event name and is refused. OnLevelFail adds no line to the
        // expected list either. The numeric level 3 is sent as the string name 3.
        GameAnalytics.OnLevelCustomEvent("fail");
        GameAnalytics.OnLevelRestart();
        GameAnalytics.OnLevelFail();
        GameAnalytics.OnLevelStart("Level", GameAnalytics.Data("try", 2));
        GameAnalytics.OnLevelFinish();
        Assert.Equal(new[]
        {
            "AppMetrica Level {\"type\":\"start\",\"name\":\"3\"}",
            "AppMetrica Level {\"type\":\"boss\",\"name\":\"3\",\"data\":{\"hp\":5}}",
            "AppMetrica Level {\"type\":\"restart\",\"name\":\"3\"}",
            "AppMetrica Level {\"type\":\"start\",\"name\":\"Level\",\"data\":{\"try\":2}}",
            "AppMetrica Level {\"type\":\"finish\",\"name\":\"Level\"}",
        }, Reported());
        Once("Forbidden level event name: fail");
    }

    [Fact]
    public void Custom_screen_item_button_and_ad_events_carry_their_data()
    {
        // Fps is reserved for custom events and is refused. Data with an odd number of arguments
        // returns null and logs an error.
        GameAnalytics.OnCustomEvent("Fps");
        GameAnalytics.OnCustomEvent("shop");
        GameAnalytics.OnCustomEvent("gun", GameAnalytics.Data("name", "spaz"));
        GameAnalytics.OnScreen("menu");
        GameAnalytics.OnBuyItem("dog", GameAnalytics.Data("price", 1));
        GameAnalytics.OnButtonClicked("start");
        GameAnalytics.OnAdStart("unity", "video");
        Assert.Null(GameAnalytics.Data("odd"));
        Assert.Equal(new[]
        {
            "AppMetrica shop",
            "AppMetrica gun {\"name\":\"spaz\"}",
            "AppMetrica Screen {\"name\":\"menu\"}",
            "AppMetrica Buy item {\"name\":\"dog\",\"data\":{\"price\":1}}",
            "AppMetrica Button {\"name\":\"start\"}",
            "AppMetrica Ad start {\"network\":\"unity\",\"type\":\"video\"}",
        }, Reported());
        Once("Forbidden event name: Fps");
        Once("GameAnalytics Error: Dictionary requires an even number of arguments!");
    }

    [Fact]
    public void Frames_per_second_are_sent_in_pools_of_five_seconds()
    {
        Assert.NotNull(GameAnalytics.Instance);
        // 47 frames of 0.125 s, 5.875 s in all, send nothing. The 48th frame sends a pool of five
        // fps values of 8, the rate for 0.125 s frames, at time 0. One 5 s frame then sends the
        // next pool at time 5.
        Run(5.875f, 0.125f);
        Assert.Equal(0, Count("AppMetrica Fps"));
        Run(0.125f, 0.125f);
        Once("AppMetrica Fps {\"fps\":[8,8,8,8,8],\"time\":0}");
        Engine.Frame(5);
        Once("\"time\":5}");
    }

    [Fact]
    public void Achievement_is_reported_by_the_id_the_constructor_holds_and_a_missing_one_is_logged()
    {
        var settings = Obj("GameConstructor").AddComponent<GameConstructor>();
        settings.gpGamesAchievementIds = new[] { "first", "second" };
        settings.gpGamesLeaderboardIds = new[] { "top" };
        // Achievements are looked up by index: 1 is second, unlocked at progress 100, and 2 lies
        // beyond the two ids, so it is only logged.
        GpGames.UnlockAchievement(1);
        Assert.Equal(100, Social.achievements["second"]);
        GpGames.UnlockAchievement(2);
        Once("Can not find achievements with id = 2");
        // GetValue returns the stored array, while GetString returns null for a value that is not
        // a string.
        Assert.Equal(new[] { "top" }, GameConstructor.GetValue<string[]>("gpGamesLeaderboardIds"));
        Assert.Null(GameConstructor.GetString("gpGamesLeaderboardIds"));
    }

    [Fact]
    public void Godmode_and_offer_events_go_through_the_android_bridge_and_offer4app_is_made_once()
    {
        // Two Java amIGod calls are expected across the static check and the added Godmode
        // component, and both checks return false.
        Assert.False(Godmode.AmIGod());
        Obj("Godmode").AddComponent<Godmode>();
        Assert.False(Godmode.AmIGod());
        Assert.Equal(2, Count("Java com.io_games.unity.Godmode.amIGod(null)"));
        Click4OfferEventTracker.SendEvent("level_1");
        Once("Java com.io_games.apptracker_sdk.tracking.EventTracking.sendEvent(null, level_1)");
        // SendEventOnlyOneTime returns false here but still logs its Java call once.
        Assert.False(Click4OfferEventTracker.SendEventOnlyOneTime("win"));
        Once("EventTracking.sendEventOnlyOneTime(null, win)");

        // Offer4App.Instance is expected to survive a scene load as the same, single instance.
        var offers = Offer4App.Instance;
        SceneManager.LoadScene("Menu");
        Run(0.1f);
        Assert.Same(offers, Offer4App.Instance);
        Assert.Single(Object.FindObjectsOfType<Offer4App>());
    }
}
