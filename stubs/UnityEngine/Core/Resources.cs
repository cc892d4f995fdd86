// Stand-in for UnityEngine.Resources (working: Load returns the assets that the host registered under a path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        /// <summary>
        /// Host-facing: puts an asset (a prefab template, a ScriptableObject ...) at a Resources path, as a file
        /// under a Resources folder would be; several assets of different types may share a path.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            List<Object> list;
            if (!assets.TryGetValue(path, out list))
            {
                list = new List<Object>();
                assets[path] = list;
            }
            list.Add(asset);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // The first asset at the path of the type; a component type also matches a prefab carrying it.
        public static Object Load(string path, Type systemTypeInstance)
        {
            List<Object> list;
            if (path == null || !assets.TryGetValue(path, out list))
            {
                return null;
            }
            foreach (Object asset in list)
            {
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
                if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    Component c = ((GameObject)asset).GetComponent(systemTypeInstance);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        internal static void Reset()
        {
            assets.Clear();
        }
    }
}
