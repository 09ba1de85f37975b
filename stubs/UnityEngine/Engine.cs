// Stand-in for the Unity engine's player loop. The host (the example, the tests) does the engine's
// part: Engine.Frame runs one frame of a given length, Engine.Reset starts from an empty world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string sceneToLoad;

        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) MarkDestroyed(go);
            roots.Clear();
            coroutines.Clear();
            doomed.Clear();
            sceneToLoad = null;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Random.InitState(0);
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Application.Reset();
            SceneManager.sceneLoaded = null;
            Social.achievements.Clear();
            Advertisements.Advertisement.Reset();
            Purchasing.StoreController.Reset();
        }

        // Start for new behaviours, Update, coroutines, then the destroys and the scene load asked for.
        public static void Frame(float seconds = 1f / 60f)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += seconds;
            // The length is used as given, with no upper limit; Unity caps Time.deltaTime at
            // Time.maximumDeltaTime.
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            // Only Start and Update are sent each frame; unlike Unity, FixedUpdate, LateUpdate and
            // OnGUI are never called here.
            Behaviour[] live = AllObjects().SelectMany(g => g.components).OfType<Behaviour>().ToArray();
            foreach (Behaviour b in live)
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            foreach (Behaviour b in live)
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (Coroutine co in coroutines.ToArray()) Resume(co);
            coroutines.RemoveAll(co => co.done);
            foreach (var d in doomed.Where(d => d.Value <= Time.time).ToArray()) { doomed.Remove(d); DestroyNow(d.Key); }
            if (sceneToLoad != null) LoadScene();
        }

        internal static List<GameObject> AllObjects() { return roots.ToArray().SelectMany(Active).ToList(); }
        static IEnumerable<GameObject> Active(GameObject go)
        {
            if (!go.activeSelf) return Enumerable.Empty<GameObject>();
            return new[] { go }.Concat(go.transform.children.ToArray().SelectMany(t => Active(t.gameObject)));
        }

        // Messages: found by name, public or private, with or without their argument.
        internal static object Call(Component target, string method, object arg = null)
        {
            string key = target.GetType().FullName + "." + method;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); throw; }
        }

        // As Unity does, an exception in a script is logged and the frame goes on.
        internal static void Send(Component target, string method, object arg = null)
        {
            try
            {
                if (Call(target, method, arg) is IEnumerator routine && target is MonoBehaviour owner) StartCoroutine(owner, routine, null);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static Component Create(Type type, GameObject owner)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = owner;
            owner.components.Add(c);
            return c;
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>())
            {
                if (on) Wake(b);
                else if (b.awoken && b.enabled) Send(b, "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines) if (co.owner == owner && co.name == name) co.done = true;
        }

        // A coroutine runs while its object is active: null or a number waits a frame,
        // WaitForSeconds waits scaled time, a Coroutine waits for that one to end.
        static void Resume(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
            if (co.done || (co.waitFor != null ? !co.waitFor.done : Time.frameCount < co.frame || Time.time < co.until)) return;
            Step(co);
        }

        static void Step(Coroutine co)
        {
            try { if (!co.routine.MoveNext()) co.done = true; }
            catch (Exception e) { co.done = true; Debug.LogException(e); }
            if (co.done) return;
            object current = co.routine.Current;
            co.frame = Time.frameCount + 1;
            co.until = current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            co.waitFor = current as Coroutine;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Activate(go, false);
                foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true)) if (b.awoken) Send(b, "OnDestroy");
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform); else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.isActiveAndEnabled) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.GetComponentsInChildren<Component>(true)) { c.destroyed = true; c.gameObject.destroyed = true; }
        }

        // Clones the object with its children and components; references inside the copy point into the copy.
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            // The original is cast to GameObject, so passing a component throws
            // InvalidCastException here, while Unity clones the component's whole GameObject and
            // returns the matching component of the clone.
            GameObject copy = Clone((GameObject)(Object)original, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            copy.name = original.name + "(Clone)";
            if (position.HasValue) { copy.transform.localPosition = position.Value; copy.transform.localRotation = rotation; }
            roots.Add(copy);
            if (copy.activeInHierarchy) Activate(copy, true);
            return (T)(Object)copy;
        }

        static GameObject Clone(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, isStatic = src.isStatic, activeSelf = src.activeSelf };
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component d = c is Transform ? go.transform : Create(c.GetType(), go);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = Clone(child.gameObject, map, pairs).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        // Copies what Unity serializes: public and [SerializeField] fields (and the engine's own state).
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Only UnityEngine.Object references are remapped and only arrays are copied, so a
            // List or other class instance held in a field ends up shared by the original and the
            // clone; Unity's serialization gives the clone its own copy, and it leaves out public
            // fields of types it cannot serialize, which are copied here.
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || t.Assembly == typeof(Object).Assembly || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        internal static void LoadSceneLater(string sceneName) { sceneToLoad = sceneName; }

        static void LoadScene()
        {
            var scene = new Scene { name = sceneToLoad };
            sceneToLoad = null;
            foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
            SceneManager.sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}
