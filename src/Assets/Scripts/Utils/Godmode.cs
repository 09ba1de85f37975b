/*
 * Reports a flag fetched from an Android Java class. Awake caches it, so later static calls reuse
 * it, while calls made before Awake query Java every time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyneVik.Utils
{
    public class Godmode : MonoBehaviour
    {

        private static bool godmode;
        private static bool cached = false;

        private void Awake()
        {
            godmode = AmIGod();
            cached = true;
        }

        public static bool AmIGod()
        {
            // Only Awake sets cached, so the value is stored once.
            if (cached)
                return godmode;

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass godmodeClass = new AndroidJavaClass("com.io_games.unity.Godmode");
            return godmodeClass.CallStatic<bool>("amIGod", activity);
        }
    }
}
