// Stand-in for the Unity engine (UnityEngine): its static services. What a device would give
// (input, screen, platform) is set by the host; SystemInfo is read from this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages only reach logMessageReceived; unlike Unity, nothing is written to a console or
        /// log file.
        /// </summary>
        public static void Log(object message) { Application.Log(message + "", "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message + "", "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message + "", "", LogType.Error); }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception); }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static LogCallback logMessageReceived;
        public static RuntimePlatform platform;
        public static string version = "1.0";
        public static string unityVersion = "5.4.0f3";
        public static string bundleIdentifier = "com.io_games.zic";
        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        internal static void Log(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
        internal static void Reset() { logMessageReceived = null; platform = RuntimePlatform.LinuxEditor; }

        /// <summary>
        /// A Unity player closes on Quit; here it only logs, sends OnApplicationQuit to active
        /// behaviours and the run goes on.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            foreach (MonoBehaviour b in Engine.AllObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray()) Engine.Send(b, "OnApplicationQuit");
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Device details that Unity reads from the hardware are fixed here: "n/a" for the model
        /// and graphics vendor, 0 for frequency, graphics memory, shader level and texture size.
        /// </summary>
        const string unknown = "n/a";
        public static string deviceModel { get { return unknown; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 0; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static string graphicsDeviceVendor { get { return unknown; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 0; } }
    }

    public static class Screen
    {
        public static float dpi;
    }

    // Held keys, buttons pressed this frame, the mouse and the touches, as the host sets them.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<int> buttonsDown = new HashSet<int>();
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        internal static void Reset() { keys.Clear(); buttonsDown.Clear(); touches = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // There is no asset database here.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return null; }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
    }

    public static class Social
    {
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            callback(true);
        }
    }

    // There is no Java VM here: every call is logged and answers its type's default.
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName) { Debug.Log("Java " + className + "." + fieldName); return default(T); }
        public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log("Java " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
