// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and ScriptableObject (working: the life cycle
// by reflection as Unity calls it, coroutines, Invoke; see EngineLoop for the order within a frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return ReferenceEquals(gameObject, null) ? null : gameObject.transform; }
        }

        public override string name
        {
            get { return ReferenceEquals(gameObject, null) ? base.name : gameObject.name; }
            set
            {
                if (ReferenceEquals(gameObject, null))
                {
                    base.name = value;
                }
                else
                {
                    gameObject.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInParent<T>(includeInactive);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInParent<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy; }
        }

        internal virtual void EnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened;
        internal bool started;
        internal bool startQueued;
        // OnEnable has run and OnDisable has not run since.
        internal bool enabledNow;

        internal override void EnabledChanged()
        {
            if (ReferenceEquals(gameObject, null) || !awakened || destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (enabledFlag)
            {
                Enable();
            }
            else
            {
                Disable();
            }
        }

        // The object became active in the hierarchy (or this component was added to an active object).
        internal void Activate()
        {
            if (destroyed)
            {
                return;
            }
            if (!awakened)
            {
                awakened = true;
                MessageSender.Call(this, "Awake");
            }
            if (enabledFlag && !enabledNow && !destroyed && gameObject.activeInHierarchy)
            {
                Enable();
            }
        }

        void Enable()
        {
            enabledNow = true;
            MessageSender.Call(this, "OnEnable");
            if (!started && !startQueued)
            {
                startQueued = true;
                EngineLoop.startQueue.Add(this);
            }
        }

        internal void Disable()
        {
            if (enabledNow)
            {
                enabledNow = false;
                MessageSender.Call(this, "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.Kill();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.StopAll(this, routine);
        }

        // As in Unity, only coroutines started by method name stop this way; this stand-in has no
        // StartCoroutine(string) (src starts every coroutine from an IEnumerator), so nothing matches.
        public void StopCoroutine(string methodName)
        {
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopAll(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineLoop.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        // OnEnable runs at once, or, inside EngineLoop.Build, when the build ends (after the host has filled
        // the fields, as Unity loads an asset's fields before OnEnable).
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(so);
            // Only OnEnable is sent here, while Unity also sends Awake to a newly created
            // ScriptableObject.
            so.Enable();
            return so;
        }

        internal void Enable()
        {
            if (EngineLoop.buildDepth > 0)
            {
                EngineLoop.pendingEnables.Add(this);
            }
            else
            {
                MessageSender.Call(this, "OnEnable");
            }
        }
    }

    // Finds and calls Unity's messages by name: the most derived declaration, of any access level, taking no
    // parameter (or the one argument given). Exceptions are logged, as Unity does, and the loop goes on.
    internal static class MessageSender
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters = 0)
        {
            MethodInfo found;
            if (!cache.TryGetValue((type, name, parameters), out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                cache[(type, name, parameters)] = found;
            }
            return found;
        }

        internal static bool Call(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(target, args.Length == 0 ? null : args);
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included, while in Unity Awake cannot act as a coroutine.
                if (result is IEnumerator && target is MonoBehaviour)
                {
                    ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
