/*
 * A ScriptableObject that pairs string keys with frame prefabs; PrefabForKey scans frameData in
 * order and returns the first prefab whose key matches exactly, or null when none does.
 */
using System;
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;
namespace Lanretor.UI
{
    [CreateAssetMenu(fileName = "Frame List", menuName = "Lanretor/UI/Frames List")]
    public class FrameList : ScriptableJSONObject
    {
       public FrameData[] frameData;
        public GameObject PrefabForKey(string key){

            foreach (var item in frameData)
            {
                if (item.key == key){
                    return item.prefab;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class FrameData{
        public string key;
        public GameObject prefab;
    }
}
