// Stand-in for UnityEngine.GameObject (working: components, active state with Awake/OnEnable/OnDisable,
// name, tag, layer, component look-ups, Find by name and tag).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal const int DontDestroyScene = -2;
        internal const int PrefabScene = -3;

        internal readonly List<Component> components = new List<Component>();
        // Build index of the scene the object belongs to (for a root), or one of the two constants above.
        internal int scene;
        internal bool prefabActive = true;
        Transform tr;
        bool selfActive = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        // A GameObject whose component list names RectTransform gets a RectTransform as its transform.
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            tr = rectTransform ? new RectTransform() : new Transform();
            tr.gameObject = this;
            components.Add(tr);
            scene = SceneManager.CurrentSceneIndex;
            EngineLoop.objects.Add(this);
        }

        public Transform transform
        {
            get { return tr; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is stored as the tag here, unlike Unity, which throws when a script sets a
        /// tag not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored as the layer here, unlike Unity, which accepts only 0 to 31 and logs
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return selfActive; }
            internal set { selfActive = value; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && selfActive && (ReferenceEquals(tr.parentTransform, null) || tr.parentTransform.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy)
            {
                if (value)
                {
                    EngineLoop.Activate(this);
                }
                else
                {
                    EngineLoop.Deactivate(this);
                }
            }
        }

        /// <summary>
        /// Host-facing: makes this object a prefab template, as a prefab asset is in Unity: it is kept inactive
        /// (so its components never run and Find does not see it), survives scene loads, and Instantiate gives
        /// clones whose root is active. Build the template's components and fields, then call this (or call it
        /// first: an inactive object does not wake its components).
        /// </summary>
        public GameObject AsPrefab()
        {
            SetActive(false);
            scene = PrefabScene;
            prefabActive = true;
            return this;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(tr is RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    rect.gameObject = this;
                    rect.TakeOver(tr);
                    components[0] = rect;
                    tr = rect;
                }
                return tr;
            }
            foreach (object attribute in componentType.GetCustomAttributes(true))
            {
                if (attribute.GetType().Name != "RequireComponent")
                {
                    continue;
                }
                foreach (FieldInfo f in attribute.GetType().GetFields())
                {
                    Type required = f.GetValue(attribute) as Type;
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.InitSerialized(c);
            Attach(c);
            if (c is MonoBehaviour && activeInHierarchy)
            {
                EngineLoop.Activate(this, (MonoBehaviour)c);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
            {
                EngineLoop.behaviours.Add((MonoBehaviour)c);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive, false);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in tr.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInParent<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            for (Transform t = tr; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        // Active objects only; "a/b" is a path from a root object.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    Transform found = go.transform.parentTransform == null && go.name == path.Substring(0, slash)
                        ? go.transform.Find(path.Substring(slash + 1))
                        : null;
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                else if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// A tag that matches no object gives an empty array here (and null from
        /// FindGameObjectWithTag), unlike Unity, which throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
