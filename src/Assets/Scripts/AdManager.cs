/*
 * Wraps Unity Ads in one persistent manager. Awake keeps the first instance across scenes and
 * schedules the earliest ad, and Start initializes the ad service. The public show methods start
 * coroutines that poll every half second until a placement is ready, then show it. Caller
 * callbacks live in static fields shared by every request; UnityAdCallback invokes the one
 * matching the result, then clears all three. The godmode flag blocks every show, while the time
 * gate applies only to the parameterless rewarded call.
 */
using UnityEngine;
using System.Collections;
using AxlPlay;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{

    public delegate void MyCallbackDeligate();
    public static AdManager Instance;
    static MyCallbackDeligate rewardedVideoFinishedCallback;
    static MyCallbackDeligate rewardedVideoFailedCallback;
    static MyCallbackDeligate rewardedVideoSkippedCallback;
    public static float delayFromLastAd = 3 * 60;
    /// <summary>Сколько существует скрипт до показа первого баннера.</summary>
    private static float delayBeforeFirstAd = 3 * 60;
    /// <summary>Кол-во секунд когда будет вызван следующий баннер.</summary>
    static float nextAdTime;
    /// <summary>
    /// Set by the first ShowAdBeforeQuit, so a second call quits without an ad.
    /// </summary>
    bool adBeforeQuitShowed;

    public bool godmode = false;

    //UNITY ADS
    public string unityAdGameId;



    void Awake()
    {


        // Any later AdManager destroys its own object, so Instance stays the first one.
        if (Instance != null)
        {
            DestroyImmediate(gameObject);

        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            // With delayBeforeFirstAd = 180 and Time.time = 5, the parameterless rewarded call is
            // refused until 185 seconds.
            nextAdTime = Time.time + delayBeforeFirstAd;
        }

    }
    void Start()
    {
        Init();
    }

    void Init()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(unityAdGameId);
        }
        else
        {
            Debug.Log("Unity ad is not Initialized");
        }
    }
    public bool showInterstitial()
    {
        return false;
    }

    public void ShowVideoRewarded()
    {
        // Only this overload checks nextAdTime, and it never sets it, so the gate moves only in
        // Awake and after skippable ads.
        if (godmode || nextAdTime > Time.time)
        {
            Debug.Log("can not show video");
            return;
        }

        // Clears stale callbacks so this ad's result triggers none left from an earlier request.
        rewardedVideoFinishedCallback = null;
        rewardedVideoFailedCallback = null;
        rewardedVideoSkippedCallback = null;

        if (HasUnityVideo())
        {
            StartCoroutine(ShowUnityAdRewardedCoroutine());
        }

    }

    public void ShowVideoRewarded(MyCallbackDeligate _rewardedVideoFinishedCallback, MyCallbackDeligate _rewardedVideoFailedCallback, MyCallbackDeligate _rewardedVideoSkippedCallback)
    {
        if (godmode)
        {
            return;
        }

        rewardedVideoFinishedCallback = _rewardedVideoFinishedCallback;
        rewardedVideoFailedCallback = _rewardedVideoFailedCallback;
        rewardedVideoSkippedCallback = _rewardedVideoSkippedCallback;

        // Unlike the parameterless overload, this checks the rewardedVideo placement and reports
        // failure at once when it is not ready.
        if (HasUnityRewardedVideo())
        {
            StartCoroutine(ShowUnityAdRewardedCoroutine());
        }
        else
        {
            rewardedVideoFailedCallback.Invoke();
        }

    }

    public void ShowVideoSkippableOrFull(MyCallbackDeligate _rewardedVideoFinishedCallback, MyCallbackDeligate _rewardedVideoFailedCallback, MyCallbackDeligate _rewardedVideoSkippedCallback)
    {
        rewardedVideoFinishedCallback = _rewardedVideoFinishedCallback;
        rewardedVideoFailedCallback = _rewardedVideoFailedCallback;
        rewardedVideoSkippedCallback = _rewardedVideoSkippedCallback;
        // Callbacks are stored before the check so the skippable coroutine reports its result
        // through them; with godmode on or no ad ready, the failed callback runs immediately.
        if (!godmode && HasUnityVideo())
            ShowVideoSkippableOrFull();
        else
            rewardedVideoFailedCallback.Invoke();
    }

    public void ShowVideoSkippableOrFull()
    {
        if (godmode)
        {
            Debug.Log("can not show video");
            return;
        }

        if (HasUnityVideo())
        {
            StartCoroutine(ShowUnityAdSkippableCoroutine());
        }


    }

    IEnumerator ShowUnityAdSkippableCoroutine()
    {
        // Polls every 0.5 s; callers check readiness first, so this usually passes at once.
        while (!HasUnityVideo())
            yield return new WaitForSeconds(0.5f);

        ShowOptions options = new ShowOptions();
        options.resultCallback = UnityAdCallback;
        Advertisement.Show("video", options);
        // Pushes the next allowed parameterless rewarded show delayFromLastAd seconds (180 by
        // default) past now.
        nextAdTime = Time.time + delayFromLastAd;
    }


    public bool HasUnityVideo()
    {
        return Advertisement.isInitialized && Advertisement.IsReady();
    }
    public bool HasUnityRewardedVideo()
    {
        return Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo");
    }

    IEnumerator ShowUnityAdRewardedCoroutine()
    {


        while (!HasUnityRewardedVideo())
            yield return new WaitForSeconds(0.5f);

        ShowOptions options = new ShowOptions();
        options.resultCallback = UnityAdCallback;
        Advertisement.Show("rewardedVideo", options);

    }

    void UnityAdCallback(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (rewardedVideoFinishedCallback != null)
                    rewardedVideoFinishedCallback.Invoke();
                break;
            case ShowResult.Skipped:
                if (rewardedVideoSkippedCallback != null)
                    rewardedVideoSkippedCallback.Invoke();
                break;
            case ShowResult.Failed:
                if (rewardedVideoFailedCallback != null)
                    rewardedVideoFailedCallback.Invoke();
                break;

        }
        // Dropping callbacks after any result makes each fire at most once per show.
        ClearUnityCallbacks();
    }
    public void ClearUnityCallbacks()
    {
        rewardedVideoFinishedCallback = null;
        rewardedVideoFailedCallback = null;
        rewardedVideoSkippedCallback = null;
    }


    public void ShowAdBeforeQuit()
    {
        if (adBeforeQuitShowed)
        {
            QuitApp();
        }
        else
        {
            adBeforeQuitShowed = true;
            // QuitApp handles all three outcomes, so the app quits whether the ad finishes, is
            // skipped or fails, or when no ad can show.
            ShowVideoSkippableOrFull(QuitApp, QuitApp, QuitApp);

        }
    }

    void QuitApp()
    {
        Debug.Log("Quit!! callback");
        Application.Quit();
    }

    public void ShowMoreAppsOrAd()
    {
        ShowVideoSkippableOrFull(); 
    }
}
