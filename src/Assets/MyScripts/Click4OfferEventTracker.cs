using UnityEngine;

public class Click4OfferEventTracker
{
    public static void SendEvent(string name)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass iOSmanager = new AndroidJavaClass("com.io_games.apptracker_sdk.tracking.EventTracking");
        iOSmanager.CallStatic("sendEvent", activity, name);
    }

    /// <summary>
    /// Отправляет евент только один раз. Для тех событий, что могут повторяться несколько раз на одном девайсе
    /// </summary>
    /// <param name="name">Имя события</param>
    /// <returns>Отправлялся ли такой евент ранее</returns>
    public static bool SendEventOnlyOneTime(string name)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass iOSmanager = new AndroidJavaClass("com.io_games.apptracker_sdk.tracking.EventTracking");
        return iOSmanager.CallStatic<bool>("sendEventOnlyOneTime", activity, name);
    }
}
