using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyneVik.Utils
{
    public class GameAnalytics : SingletonPrefab<GameAnalytics>
    {
        private const int poolSize = 5;

        private static string[] FORBIDDEN_LEVEL_EVENT_NAMES = new string[] {
            LEVEL_EVENT_NAME_START,
            LEVEL_EVENT_NAME_FAIL,
            LEVEL_EVENT_NAME_RESTART,
            LEVEL_EVENT_NAME_FINISH
        };

        private static string[] FORBIDDEN_EVENT_NAMES = new string[] {
            EXEPTION_EVENT_NAME
            ,SESSION_FINISH_EVENT_NAME
            ,SESSION_START_EVENT_NAME
            ,FPS_EVENT_NAME
            ,LEVEL_EVENT_NAME
            ,SCENE_LOADED_EVENT_NAME
            ,SCREEN_EVENT_NAME
            ,BUY_ITEM_EVENT_NAME
            ,DEVICE_INFO_EVENT_NAME
            ,BUTTON_EVENT_NAME
        };

        private static string currentLevelName;
        private bool onSessionFinishSent = false;
        private int poolIndex;
        private int currentSecondTotal;
        private int prevFrameCount;
        private int[] fpsPool = new int[poolSize];

        // Use this for initialization
        void Start()
        {
            OnSessionStart();
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
            Application.logMessageReceived += OnException;

            if (!PlayerPrefs.HasKey("GameAnalyticsDeviceInfoSent"))
            {
                SendDeviceInfo();
                PlayerPrefs.SetInt("GameAnalyticsDeviceInfoSent", 1);
            }
        }

        // Update is called once per frame
        void Update()
        {
            FpsUpdate();
        }

        private static void W(string message)
        {
#if UNITY_EDITOR
            Debug.LogWarning("GameAnalytics Warning: " + message);
#endif
        }

        public static Dictionary<string, object> Data(params object[] args)
        {
            Dictionary<string, object> data = new Dictionary<string, object>(args.Length / 2);
            if (args.Length % 2 != 0)
            {
                Debug.LogError("GameAnalytics Error: Dictionary requires an even number of arguments!");
                return null;
            }

            for (int i = 0; i < args.Length - 1; i += 2)
            {
                data.Add(args[i].ToString(), args[i + 1]);
            }
            return data;
        }

        private void OnException(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                AppMetrica.Instance.ReportEvent(EXEPTION_EVENT_NAME, Data((object)EXEPTION_CONDITION_ARG_NAME, condition, EXEPTION_STACK_TRACE_ARG_NAME, stackTrace));
            }
        }

        private void OnApplicationQuit()
        {
            OnSessionFinish();
        }

        /// <summary>
        /// Отправляет кастомное событие во внутреннюю аналитику. Пример использования:
        /// OnCustomEvent("myEventName", new Dictionary<string, object>
        ///{
        ///    { "myStringKey", "stringValue" },
        ///    { "myIntKey", 12345 },
        ///    { "myFloatKey", 1.23f },
        ///});
        /// </summary>
        public static void OnCustomEvent(string eventName, Dictionary<string, object> myData = null)
        {
            if (FORBIDDEN_EVENT_NAMES.Contains(eventName))
            {
                W("Forbidden event name: " + eventName);
            }
            else
            {
                if (myData != null)
                    AppMetrica.Instance.ReportEvent(eventName, myData);
                else
                    AppMetrica.Instance.ReportEvent(eventName);
            }
        }

        private void OnSessionFinish()
        {
            if (!onSessionFinishSent)
            {
                AppMetrica.Instance.ReportEvent(SESSION_FINISH_EVENT_NAME);
                onSessionFinishSent = true;
            }
        }

        private void OnSessionStart()
        {
            AppMetrica.Instance.ReportEvent(SESSION_START_EVENT_NAME, Data(
                    SESSION_START_APP_VERSION_ARG_NAME, Application.version,
                    SESSION_START_BUNDLE_IDENTIFIER_ARG_NAME, Application.bundleIdentifier,
                    SESSION_START_INTERNET_REACHABILITY_ARG_NAME, Application.internetReachability.ToString(),
                    SESSION_START_UNITY_VERSION_ARG_NAME, Application.unityVersion));
        }

        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            AppMetrica.Instance.ReportEvent(SCENE_LOADED_EVENT_NAME, Data(SCENE_LOADED_NAME_ARG_NAME, scene.name));
        }

        public static void OnScreen(string screenName)
        {
            AppMetrica.Instance.ReportEvent(SCREEN_EVENT_NAME, Data(SCREEN_NAME_ARG_NAME, screenName));
        }

        public static void OnBuyItem(string itemName, Dictionary<string, object> myData = null)
        {
            Dictionary<string, object> data = Data(BUY_ITEM_NAME_ARG_NAME, itemName);
            if (myData != null)
                data.Add(BUY_ITEM_DATA_ARG_NAME, myData);
            AppMetrica.Instance.ReportEvent(BUY_ITEM_EVENT_NAME, data);
        }

        private void SendDeviceInfo()
        {
            AppMetrica.Instance.ReportEvent(DEVICE_INFO_EVENT_NAME, Data(
                DEVICE_INFO_DEVICE_MODEL_ARG_NAME, SystemInfo.deviceModel,
                DEVICE_INFO_DEVICE_NAME_ARG_NAME, SystemInfo.deviceName,
                DEVICE_INFO_OS_ARG_NAME, SystemInfo.operatingSystem,
                DEVICE_INFO_PROCESSOR_COUNT_ARG_NAME, SystemInfo.processorCount,
                DEVICE_INFO_PROCESSOR_FREQUENCY_ARG_NAME, SystemInfo.processorFrequency,
                DEVICE_INFO_PROCESSOR_TYPE_ARG_NAME, SystemInfo.processorType,
                DEVICE_INFO_RAM_SIZE_ARG_NAME, SystemInfo.systemMemorySize,
                DEVICE_INFO_VIDEO_VENDOR_ARG_NAME, SystemInfo.graphicsDeviceVendor,
                DEVICE_INFO_VIDEO_RAM_SIZE_ARG_NAME, SystemInfo.graphicsMemorySize,
                DEVICE_INFO_VIDEO_SHADER_LEVEL_ARG_NAME, SystemInfo.graphicsShaderLevel,
                DEVICE_INFO_VIDEO_MAX_TEXTURE_SIZE_ARG_NAME, SystemInfo.maxTextureSize));
        }

        public static void OnButtonClicked(string uiElementName, Dictionary<string, object> myData = null)
        {
            Dictionary<string, object> data = Data(BUTTON_NAME_ARG_NAME, uiElementName);
            if (myData != null)
                data.Add(BUTTON_DATA_ARG_NAME, myData);
            AppMetrica.Instance.ReportEvent(BUTTON_EVENT_NAME, data);
        }

        public static void OnAdStart(string network, string type)
        {
            Dictionary<string, object> data = Data(AD_START_NETWORK_ARG_NAME, network, AD_START_TYPE_ARG_NAME, type);
            AppMetrica.Instance.ReportEvent(AD_START_EVENT_NAME, data);
        }

        /// <summary>
        /// Метод нужно вызывать при старте уровня
        /// </summary>
        /// <param name="levelNumber">номер уровня</param>
        public static void OnLevelStart(int levelNumber)
        {
            OnLevelStart(levelNumber.ToString(), null);
        }

        /// <summary>
        /// Метод нужно вызывать при старте уровня
        /// </summary>
        /// <param name="levelName">имя уровня</param>
        public static void OnLevelStart(string levelName, Dictionary<string, object> myData = null)
        {
            currentLevelName = levelName;
            OnLevelEvent(LEVEL_EVENT_NAME_START, myData);
        }

        private static void OnLevelEvent(string eventName, Dictionary<string, object> myData = null)
        {
            if (currentLevelName == null)
            {
                W(@"Имя уровня пустое! Скорее всего неправильная последовательность вызовов. OnLevelStart - должен вызываться перед остальными событиями уровня, например, перед OnLevelFinish");
                return;
            }

            Dictionary<string, object> data = Data(LEVEL_EVENT_TYPE_ARG_NAME, eventName, LEVEL_EVENT_NAME_ARG_NAME, currentLevelName);
            if (myData != null)
                data.Add(LEVEL_EVENT_DATA_ARG_NAME, myData);

            AppMetrica.Instance.ReportEvent(LEVEL_EVENT_NAME, data);
        }

        public static void OnLevelRestart(Dictionary<string, object> myData = null)
        {
            OnLevelEvent(LEVEL_EVENT_NAME_RESTART, myData);
            currentLevelName = null;
        }

        public static void OnLevelQuit(Dictionary<string, object> myData = null)
        {
            OnLevelEvent(LEVEL_EVENT_NAME_QUIT, myData);
            currentLevelName = null;
        }

        public static void OnLevelFinish(Dictionary<string, object> myData = null)
        {
            OnLevelEvent(LEVEL_EVENT_NAME_FINISH, myData);
            currentLevelName = null;
        }

        public static void OnLevelFail(Dictionary<string, object> myData = null)
        {
            OnLevelEvent(LEVEL_EVENT_NAME_FAIL, myData);
            currentLevelName = null;
        }

        public static void OnLevelCustomEvent(string eventName, Dictionary<string, object> data = null)
        {
            if (FORBIDDEN_LEVEL_EVENT_NAMES.Contains(eventName))
            {
                W("Forbidden level event name: " + eventName);
            }
            else
            {
                OnLevelEvent(eventName, data);
            }
        }

        private void FpsUpdate()
        {
            int currentSecond = Mathf.FloorToInt(Time.time);
            if (currentSecond > currentSecondTotal)
            {
                int neededPoolIndex = (currentSecond - 1) / poolSize;
                if (neededPoolIndex > poolIndex)
                {
                    SendFpsPool(poolIndex * poolSize, fpsPool);
                    poolIndex = neededPoolIndex;
                    fpsPool = new int[poolSize];
                }
                int inPoolIndex = currentSecond - 1 - poolIndex * poolSize;
                fpsPool[inPoolIndex] = (Time.frameCount - prevFrameCount);
                prevFrameCount = Time.frameCount;
                currentSecondTotal = currentSecond;
            }
        }

        private void SendFpsPool(int time, int[] fpsPool)
        {
            AppMetrica.Instance.ReportEvent(FPS_EVENT_NAME, Data(FPS_POOL_ARG_NAME, fpsPool, FPS_POOL_TIME_ARG_NAME, time));
        }

        private const string EXEPTION_EVENT_NAME = "Exception";

        private const string EXEPTION_CONDITION_ARG_NAME = "condition";
        private const string EXEPTION_STACK_TRACE_ARG_NAME = "stackTrace";

        private const string SESSION_START_EVENT_NAME = "Session start";

        private const string SESSION_START_APP_VERSION_ARG_NAME = "appVersion";
        private const string SESSION_START_BUNDLE_IDENTIFIER_ARG_NAME = "bundleIdentifier";
        private const string SESSION_START_INTERNET_REACHABILITY_ARG_NAME = "internetReachability";
        private const string SESSION_START_UNITY_VERSION_ARG_NAME = "unityVersion";
       

        private const string SESSION_FINISH_EVENT_NAME = "Session finish";

        private const string LEVEL_EVENT_NAME = "Level";

        private const string LEVEL_EVENT_TYPE_ARG_NAME = "type";
        private const string LEVEL_EVENT_NAME_ARG_NAME = "name";
        private const string LEVEL_EVENT_DATA_ARG_NAME = "data";

        private const string LEVEL_EVENT_NAME_START = "start";
        private const string LEVEL_EVENT_NAME_RESTART = "restart";
        private const string LEVEL_EVENT_NAME_QUIT = "quit";
        private const string LEVEL_EVENT_NAME_FINISH = "finish";
        private const string LEVEL_EVENT_NAME_FAIL = "fail";

        private const string FPS_EVENT_NAME = "Fps";
        private const string FPS_POOL_TIME_ARG_NAME = "time";
        private const string FPS_POOL_ARG_NAME = "fps";

        private const string SCENE_LOADED_EVENT_NAME = "Scene loaded";
        private const string SCENE_LOADED_NAME_ARG_NAME = "name";

        private const string SCREEN_EVENT_NAME = "Screen";
        private const string SCREEN_NAME_ARG_NAME = "name";

        private const string BUY_ITEM_EVENT_NAME = "Buy item";
        private const string BUY_ITEM_NAME_ARG_NAME = "name";
        private const string BUY_ITEM_DATA_ARG_NAME = "data";

        private const string DEVICE_INFO_EVENT_NAME = "Device info";
        private const string DEVICE_INFO_DEVICE_MODEL_ARG_NAME = "deviceModel";
        private const string DEVICE_INFO_DEVICE_NAME_ARG_NAME = "deviceName";
        private const string DEVICE_INFO_OS_ARG_NAME = "operatingSystem";
        private const string DEVICE_INFO_PROCESSOR_COUNT_ARG_NAME = "processorCount";
        private const string DEVICE_INFO_PROCESSOR_FREQUENCY_ARG_NAME = "processorFrequency";
        private const string DEVICE_INFO_PROCESSOR_TYPE_ARG_NAME = "processorType";
        private const string DEVICE_INFO_RAM_SIZE_ARG_NAME = "systemMemorySize";
        private const string DEVICE_INFO_VIDEO_VENDOR_ARG_NAME = "graphicsDeviceVendor";
        private const string DEVICE_INFO_VIDEO_RAM_SIZE_ARG_NAME = "graphicsMemorySize";
        private const string DEVICE_INFO_VIDEO_SHADER_LEVEL_ARG_NAME = "graphicsShaderLevel";
        private const string DEVICE_INFO_VIDEO_MAX_TEXTURE_SIZE_ARG_NAME = "maxTextureSize";

        private const string BUTTON_EVENT_NAME = "Button";
        private const string BUTTON_NAME_ARG_NAME = "name";
        private const string BUTTON_DATA_ARG_NAME = "data";

        private const string AD_START_EVENT_NAME = "Ad start";
        private const string AD_START_NETWORK_ARG_NAME = "network";
        private const string AD_START_TYPE_ARG_NAME = "type";
    }
}
