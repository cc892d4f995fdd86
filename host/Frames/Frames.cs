using System.Collections.Generic;
using Lanretor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NorriZo.Host
{
    /// <summary>
    /// The frame prefabs of the FrameList, by key, as inactive templates; each area's file adds its own. Their
    /// buttons are wired as the prefabs' inspector wires them: to the frame's own methods, or to the
    /// RMFrameManager of the scene (kept across loads) for the frames that open others.
    /// </summary>
    public static partial class Frames
    {
        static readonly List<FrameData> frames = new List<FrameData>();
        static RMFrameManager manager;

        /// <summary>The overlay that RMFrameManager shows around scene loads.</summary>
        public static GameObject LoadingScreen { get; private set; }

        /// <summary>The FrameList asset, its prefabs wired to the given frame manager.</summary>
        public static FrameList Load(RMFrameManager frameManager)
        {
            frames.Clear();
            manager = frameManager;
            LoadingScreen = Build.Prefab<LoadingScreen>("LoadingScreen").gameObject;
            Menus();
            Shop();
            Characters();
            Rivr();
            Progress();
            Run();
            return Build.Asset<FrameList>("frameData", frames.ToArray());
        }

        /// <summary>A frame prefab of type T under the key (also its id), its parts filled.</summary>
        static T Frame<T>(string key) where T : Frame
        {
            T frame = Build.Prefab<T>(key);
            Build.Set(frame, "id", key);
            frames.Add(new FrameData { key = key, prefab = frame.gameObject });
            return frame;
        }

        /// <summary>A frame whose show and exit animations are tied (frames that play "Exit" on back).</summary>
        static T Animated<T>(string key) where T : Frame
        {
            T frame = Frame<T>(key);
            frame.gameObject.AddComponent<Animator>();
            return frame;
        }

        /// <summary>The back button of a frame: its own DidPressBack.</summary>
        static Button Back(Frame frame)
        {
            return Build.Button(frame.transform, "BackButton", frame, "DidPressBack");
        }

        /// <summary>Wires the button already on a part (a GameObject field the frame holds) to target.method.</summary>
        static Button Wire(GameObject part, Object target, string method, object argument = null)
        {
            Button button = part.GetComponent<Button>() ?? part.AddComponent<Button>();
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        /// <summary>An item prefab (a list row) carrying T, its parts filled.</summary>
        static GameObject Item<T>(string name, params System.Type[] parts) where T : Component
        {
            T item = Build.Prefab<T>(name);
            item.gameObject.AddComponent<RectTransform>();
            foreach (System.Type part in parts)
            {
                Build.Fill(item.gameObject.AddComponent(part), true);
            }
            return item.gameObject;
        }
    }
}
