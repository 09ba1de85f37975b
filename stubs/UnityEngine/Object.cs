// Stand-in for the Unity engine (UnityEngine): the object model that the game's scripts run on.
// Only what the scripts call; objects live in Engine's world and are run by Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// Any object can be flagged here and nothing is logged, but LoadScene checks only root
        /// objects, so a flagged child is destroyed with its root; Unity warns that
        /// DontDestroyOnLoad only works for root GameObjects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { (target as GameObject ?? ((Component)target).gameObject).keepOnLoad = true; }
        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Instantiate(original, position, rotation); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.AllObjects().SelectMany(g => g.components).OfType<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool keepOnLoad;
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;
        public readonly Transform transform;

        public GameObject(string name = "New Game Object") : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene) Engine.roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Engine.Create(typeof(T), this);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// The object's own components are always included, even when it is inactive, and
        /// GetComponentInParent walks up without checking activity; Unity's versions without
        /// includeInactive return only components found on active GameObjects.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
                if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, found, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (T c in t.gameObject.components.OfType<T>()) return c;
            return default(T);
        }
        // Calls the method on every MonoBehaviour of the object, with its argument where it takes one.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName, value);
        }
        /// <summary>
        /// A tag that no active object uses gives null here; Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.AllObjects().FirstOrDefault(g => g.tag == tag); }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, started;
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Unity refuses to start a coroutine on an inactive GameObject and logs an error; here the
        /// first step runs anyway.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal int frame;
        internal float until;
        internal Coroutine waitFor;
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] internal Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            // localScale is ignored in these conversions, unlike Unity, where a parent's scale
            // also changes a child's world position.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        // Keeps the world position and rotation, as Unity's SetParent does.
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this); else Engine.roots.Add(gameObject);
            position = pos;
            rotation = rot;
            if (was != gameObject.activeInHierarchy) Engine.Activate(gameObject, !was);
        }

        public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
    }
}
