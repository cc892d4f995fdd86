// Stand-in for UnityEngine.SceneManagement (working: a scene is a builder that the host registers; loading it
// destroys the objects of the scenes loaded before, except DontDestroyOnLoad objects and prefab templates,
// and runs the builder; loads happen at the end of the frame, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }

        public bool isLoaded { get; internal set; }
    }

    /// <summary>
    /// Host-facing addition: RegisterScene(name, build) adds a scene to the build settings (build index in
    /// registration order); build creates the scene's objects and runs inside EngineLoop.Build, so Awake and
    /// OnEnable follow the filled fields. Scenes load at the end of the frame in which they are asked for.
    /// </summary>
    public static class SceneManager
    {
        sealed class Pending
        {
            internal int index;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
        }

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<int> loaded = new List<int>();
        static readonly List<Pending> pending = new List<Pending>();
        static int active = -1;

        // The scene that new root objects belong to: the one being built, else the active one.
        internal static int CurrentSceneIndex { get; private set; } = -1;

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(IndexOf(sceneName), mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            Queue(IndexOf(sceneName), mode, operation);
            return operation;
        }

        // Unity's obsolete synchronous unload: the scene's root objects are destroyed at once.
        public static bool UnloadScene(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (!loaded.Contains(index))
            {
                return false;
            }
            loaded.Remove(index);
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parentTransform, null) && go.scene == index)
                {
                    EngineLoop.DestroyNow(go);
                }
            }
            return true;
        }

        static int IndexOf(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered.");
            }
            return index;
        }

        static Scene SceneAt(int index)
        {
            return index < 0 ? new Scene { buildIndex = -1, name = "" }
                : new Scene { name = scenes[index].Key, buildIndex = index, isLoaded = loaded.Contains(index) };
        }

        static void Queue(int index, LoadSceneMode mode, AsyncOperation operation)
        {
            if (index < 0 || index >= scenes.Count)
            {
                throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been registered.");
            }
            pending.Add(new Pending { index = index, mode = mode, operation = operation });
        }

        // End of frame: loads in the order asked; a load held back by allowSceneActivation holds the later ones.
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                Pending p = pending[0];
                if (p.operation != null && !p.operation.allowSceneActivation)
                {
                    p.operation.progress = 0.9f;
                    return;
                }
                pending.RemoveAt(0);
                Load(p.index, p.mode);
                if (p.operation != null)
                {
                    p.operation.progress = 1f;
                    p.operation.isDone = true;
                }
            }
        }

        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop.objects.ToArray())
                {
                    if (ReferenceEquals(go.transform.parentTransform, null) && go.scene != GameObject.DontDestroyScene && go.scene != GameObject.PrefabScene)
                    {
                        EngineLoop.DestroyNow(go);
                    }
                }
                loaded.Clear();
            }
            loaded.Add(index);
            if (mode == LoadSceneMode.Single || active < 0)
            {
                active = index;
            }
            CurrentSceneIndex = index;
            try
            {
                EngineLoop.Build(scenes[index].Value);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                CurrentSceneIndex = active;
            }
        }

        internal static void Reset()
        {
            scenes.Clear();
            loaded.Clear();
            pending.Clear();
            active = -1;
            CurrentSceneIndex = -1;
        }
    }
}
