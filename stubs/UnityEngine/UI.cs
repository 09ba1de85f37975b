// Stand-in for the Unity engine's UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems and
// UnityEngine.SceneManagement: the members the scripts use. There are no scene files here, so a
// loaded scene starts empty but for what is kept with DontDestroyOnLoad.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke() { calls?.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public readonly Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        public int pixelDragThreshold = 10;
        void OnEnable() { current = this; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // As in Unity, the load happens at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Debug.Log("SceneManager.LoadScene " + sceneName);
            Engine.LoadSceneLater(sceneName);
        }
    }
}
