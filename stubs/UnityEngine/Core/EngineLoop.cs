// The player loop of the UnityEngine stand-in, and UnityEngine.Time (working: the host drives the frames).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host-facing driver of the engine stand-in (not a Unity API). The host (or a test) calls Frame once per
    /// frame; within a frame the order is Unity's:
    /// 1. Time advances by deltaTime (scaled by Time.timeScale for Time.time/deltaTime);
    ///    then the FrameStarted event;
    /// 2. Start for components enabled since the last frame;
    /// 3. fixed steps: while Time.fixedTime lags Time.time, FixedUpdate, the Rigidbody step, then the coroutines
    ///    waiting for WaitForFixedUpdate;
    /// 4. Update, then the Ticked event (scaled deltaTime; tween stand-ins tick there);
    /// 5. coroutines waiting on null, WaitForSeconds, WaitForSecondsRealtime, AsyncOperation;
    /// 6. Invoke/InvokeRepeating timers and Destroy(obj, t) timers that are due;
    /// 7. LateUpdate; 8. coroutines waiting on WaitForEndOfFrame;
    /// 9. objects passed to Destroy are destroyed (OnDisable, OnDestroy); 10. a pending scene load happens;
    /// 11. the input of the frame (Input.SetTouches, PressKey ...) is cleared.
    /// Build(action) runs host code that creates objects as a scene or prefab load does: the Awake/OnEnable of
    /// the components created inside, and the OnEnable of ScriptableObjects created inside, run when the action
    /// ends, after the host has filled their fields. Scene builders registered with SceneManager.RegisterScene
    /// run inside Build. Reset destroys every object and clears all engine state (time, scenes, resources,
    /// PlayerPrefs cache, input, screen size) so a test can start fresh; event subscribers stay.
    /// Pause(paused) sends OnApplicationPause(paused), as when the app goes to or returns from the background.
    /// </summary>
    public static class EngineLoop
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<GameObject> pendingActivation = new List<GameObject>();
        internal static readonly List<ScriptableObject> pendingEnables = new List<ScriptableObject>();
        internal static int buildDepth;
        internal static int fixedSteps;
        internal static bool inFixedUpdate;
        internal static bool atEndOfFrame;

        /// <summary>Raised once per frame after the Updates, with the scaled Time.deltaTime.</summary>
        public static event Action<float> Ticked;

        /// <summary>Raised at the start of every frame, after Time has advanced (service answers arrive there).</summary>
        public static event Action FrameStarted;

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            if (FrameStarted != null)
            {
                FrameStarted();
            }
            RunStarts();
            float step = Time.fixedDeltaTime;
            while (step > 0f && Time.fixedClock + step <= Time.ScaledClock + 1e-5)
            {
                Time.fixedClock += step;
                fixedSteps++;
                inFixedUpdate = true;
                Dispatch("FixedUpdate");
                Rigidbody.StepAll(step);
                inFixedUpdate = false;
                Coroutine.ResumeFixed();
            }
            RunStarts();
            Dispatch("Update");
            if (Ticked != null)
            {
                Ticked(Time.deltaTime);
            }
            Coroutine.Resume(Coroutine.Phase.Update);
            RunTimers();
            Dispatch("LateUpdate");
            atEndOfFrame = true;
            Coroutine.Resume(Coroutine.Phase.EndOfFrame);
            atEndOfFrame = false;
            FlushDestroys();
            SceneManager.ProcessPending();
            Input.EndFrame();
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>Runs frames of step seconds (the last one shorter) until seconds have passed.</summary>
        public static void Run(float seconds, float step)
        {
            float left = seconds;
            while (left > 1e-6f)
            {
                float dt = Math.Min(step, left);
                Frame(dt);
                left -= dt;
            }
        }

        public static void Build(Action build)
        {
            buildDepth++;
            try
            {
                build();
            }
            finally
            {
                EndBuild();
            }
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.awakened && b.gameObject.activeInHierarchy)
                {
                    MessageSender.Call(b, "OnApplicationPause", paused);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parentTransform, null))
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            invokes.Clear();
            pendingActivation.Clear();
            pendingEnables.Clear();
            Coroutine.running.Clear();
            buildDepth = 0;
            fixedSteps = 0;
            inFixedUpdate = false;
            atEndOfFrame = false;
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Screen.SetResolution(1080, 1920, true);
        }

        internal static void EndBuild()
        {
            if (--buildDepth > 0)
            {
                return;
            }
            while (pendingActivation.Count > 0 || pendingEnables.Count > 0)
            {
                GameObject[] gos = pendingActivation.ToArray();
                ScriptableObject[] sos = pendingEnables.ToArray();
                pendingActivation.Clear();
                pendingEnables.Clear();
                foreach (ScriptableObject so in sos)
                {
                    MessageSender.Call(so, "OnEnable");
                }
                foreach (GameObject go in gos)
                {
                    ActivateTree(go);
                }
            }
        }

        // go became active in the hierarchy (or only was added to it): Awake and OnEnable, deferred in a Build.
        internal static void Activate(GameObject go, MonoBehaviour only = null)
        {
            if (buildDepth > 0)
            {
                pendingActivation.Add(go);
            }
            else if (only != null)
            {
                only.Activate();
            }
            else
            {
                ActivateTree(go);
            }
        }

        static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).Activate();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        // go stopped being active in the hierarchy: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).Disable();
                    Coroutine.StopAll((MonoBehaviour)c, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o) || o.dying)
            {
                return;
            }
            if (o is GameObject)
            {
                DestroyTree((GameObject)o);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the Transform component of a GameObject is not allowed.");
            }
            else if (o is Component)
            {
                Component c = (Component)o;
                o.dying = true;
                if (c is MonoBehaviour)
                {
                    MonoBehaviour b = (MonoBehaviour)c;
                    b.Disable();
                    if (b.awakened)
                    {
                        MessageSender.Call(b, "OnDestroy");
                    }
                }
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                g.dying = true;
            }
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awakened && !c.destroyed)
                    {
                        MessageSender.Call(c, "OnDestroy");
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    Forget(c);
                }
                g.destroyed = true;
            }
            Transform parent = go.transform.parentTransform;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Remove(go.transform);
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, tree);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour)
            {
                Coroutine.StopAll((MonoBehaviour)c, null);
                invokes.RemoveAll(i => i.owner == c);
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] queued = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour b in queued)
                {
                    b.startQueued = false;
                    if (!b.destroyed && !b.started && b.enabledNow)
                    {
                        b.started = true;
                        MessageSender.Call(b, "Start");
                    }
                }
            }
        }

        static void Dispatch(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.enabledNow && !b.destroyed)
                {
                    MessageSender.Call(b, message);
                }
            }
        }

        static void RunTimers()
        {
            foreach (KeyValuePair<Object, float> pair in delayedDestroys.ToArray())
            {
                if (Time.time >= pair.Value)
                {
                    delayedDestroys.Remove(pair);
                    Object.Destroy(pair.Key);
                }
            }
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.due)
                {
                    continue;
                }
                if (i.repeat > 0f)
                {
                    i.due += i.repeat;
                }
                else
                {
                    invokes.Remove(i);
                }
                if (!MessageSender.Call(i.owner, i.method))
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                }
            }
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }
    }

    public static class Time
    {
        static double scaledTime;
        static double realTime;
        static float scaledDelta;

        public static float deltaTime
        {
            get { return EngineLoop.inFixedUpdate ? fixedDeltaTime : scaledDelta; }
        }

        public static float time
        {
            get { return EngineLoop.inFixedUpdate ? fixedTime : (float)scaledTime; }
        }

        public static float unscaledDeltaTime { get; private set; }

        public static float unscaledTime
        {
            get { return (float)realTime; }
        }

        // The host's frames are the clock: real time is the sum of the unscaled frame times.
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static int frameCount { get; private set; }

        internal static double ScaledClock
        {
            get { return scaledTime; }
        }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime
        {
            get { return (float)fixedClock; }
        }

        internal static double fixedClock;

        public static float fixedUnscaledDeltaTime
        {
            get { return timeScale > 0f ? fixedDeltaTime / timeScale : fixedDeltaTime; }
        }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            realTime += unscaled;
            scaledDelta = unscaled * timeScale;
            scaledTime += scaledDelta;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            scaledDelta = 0f;
            unscaledDeltaTime = 0f;
            realTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            fixedClock = 0;
        }
    }
}
