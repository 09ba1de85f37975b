// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: it logs each call and shows
// no ad; a shown ad answers Finished, or the result a test asks for once with nextResult.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult nextResult = ShowResult.Finished;
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        internal static void Reset() { isInitialized = false; nextResult = ShowResult.Finished; }

        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement.Initialize " + gameId);
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            Debug.Log("Advertisement.IsReady " + placementId);
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            Debug.Log("Advertisement.Show " + placementId + ": " + result);
            options.resultCallback(result);
        }
    }
}
