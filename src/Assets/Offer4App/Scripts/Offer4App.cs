/*
 * A singleton prefab holding an inspector-set key string and constants, including an interval of
 * 28800 seconds (eight hours); Start is empty.
 */
using UnityEngine;

namespace CyneVik.Ads
{
    public class Offer4App : SingletonPrefab<Offer4App>
    {
        private const int sendingTimeout = 60 * 60 * 8;
        private const string PREF_KEY = "o4a_last_sent_time";
        private const string APPMETRICA_EVENT_NAME = "o4a_save";
        private const string ARGUMENT_NAME_SEND_NOW = "o4a_send_now";

        public string appmetricaApiKey;

        // Use this for initialization
        void Start()
        {
        }

    }
}
