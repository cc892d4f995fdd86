using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorriZo.Host
{
    /// <summary>
    /// The Unity project's assets: ScriptableObjects that the inspector assigns (found by type, or by name where
    /// a type has several) and what lies under Resources. Each area's file adds its own; Load makes them all once
    /// per start, after the engine's reset.
    /// </summary>
    public static partial class Assets
    {
        static readonly Dictionary<Type, ScriptableObject> byType = new Dictionary<Type, ScriptableObject>();
        static readonly Dictionary<string, ScriptableObject> byName = new Dictionary<string, ScriptableObject>();

        public static void Load()
        {
            byType.Clear();
            byName.Clear();
            Characters();
            Map();
            Progress();
            Rivr();
            Shop();
            Tutorials();
            Config();
        }

        /// <summary>The project's asset of that type (the one the inspector would pick), or null.</summary>
        public static ScriptableObject Find(Type type)
        {
            ScriptableObject asset;
            return byType.TryGetValue(type, out asset) ? asset : null;
        }

        public static T Get<T>(string name = null) where T : ScriptableObject
        {
            return name == null ? (T)Find(typeof(T)) : (T)byName[name];
        }

        /// <summary>Adds an asset; the first of a type is the one Find gives.</summary>
        static T Add<T>(T asset, string name = null) where T : ScriptableObject
        {
            if (!byType.ContainsKey(asset.GetType()))
            {
                byType[asset.GetType()] = asset;
            }
            if (name != null)
            {
                asset.name = name;
                byName[name] = asset;
            }
            return asset;
        }
    }
}
