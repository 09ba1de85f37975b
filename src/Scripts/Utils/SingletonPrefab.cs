/*
 * Gives each subclass T one shared instance. Instance first looks for one in the scene, then
 * instantiates the Resources prefab named by T's PrefabAttribute, and otherwise creates a new
 * object carrying T. Awake keeps the first instance across scene loads and destroys any later
 * copy.
 */
using System;
using UnityEngine;

namespace CyneVik
{
    /// <summary>
    /// Синглтон: объект со сцены, иначе префаб из Resources, названный атрибутом [Prefab], иначе новый объект
    /// </summary>
    public class SingletonPrefab<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's null check is also true for a destroyed object, so a destroyed instance
                // is looked up again.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null)
                {
                    var attribute = (Utils.PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(Utils.PrefabAttribute));
                    GameObject prefab = attribute != null ? Resources.Load<GameObject>(attribute.Name) : null;
                    // A prefab that has no T component leaves _instance null.
                    _instance = prefab != null ? Instantiate(prefab).GetComponent<T>() : new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        void Awake()
        {
            if (_instance != null && _instance != this)
            {
                // Removes the whole GameObject of the copy, together with its other components.
                DestroyImmediate(gameObject);
            }
            else
            {
                _instance = this as T;
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
