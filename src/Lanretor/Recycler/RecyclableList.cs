/*
 * This ScriptableObject asset lists prefabs by key. Enumerating it yields its RecyclableAsset
 * entries, which ObjectRecycler reads to build pools and find prefabs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanretor.Recycler
{
	[CreateAssetMenu(fileName = "RecyclableList", menuName = "Lanretor/Recycler/RecyclableList")]
	public class RecyclableList : ScriptableObject, IEnumerable
	{
		public List<RecyclableAsset> assets;
		
		#region IEnumerable Implementation
		public System.Collections.IEnumerator GetEnumerator()
		{
			return assets.GetEnumerator();
		}
		
		/// <summary>
		/// Returns the first asset with the key, or null.
		/// </summary>
		public RecyclableAsset RecyclableAssetForKey(string key)
		{
			foreach (RecyclableAsset asset in assets)
			{
				if (asset.key == key)
					return asset;
			}
			return null;
		}
		
		public void AddRecyclable(Recyclable recyclable)
		{
			RecyclableAsset asset = new RecyclableAsset();
			asset.key = recyclable.prefabKey;
			asset.prefab = recyclable.gameObject;
			// With a preload count of zero, the pool creates copies only on demand.
			asset.preloadCount = 0;
			
			assets.Add(asset);
		}
		
		#endregion
	}
	
	[Serializable]
	public class RecyclableAsset
	{
		public string key;
		public GameObject prefab;
		public int preloadCount;
	}
}
