/*
 * Keeps one scene-wide recycler that turns the RecyclableList assets in lists into a dictionary of
 * RecyclablePool objects keyed by asset key. Spawn hands out an object from the pool for a key.
 * Despawn sends an object back to the pool named by its Recyclable prefabKey, or destroys it when
 * no such pool exists. Idle and returned objects are parented under this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.Recycler
{
	[ExecuteInEditMode]
	public class ObjectRecycler : MonoBehaviour
	{
		/// <summary>
		/// These are the pool sources; when two assets share a key, only the first one found gets a
		/// pool.
		/// </summary>
		public List<RecyclableList> lists;
		
		// object pools
		Dictionary<string, RecyclablePool> Pools;
		
		private static ObjectRecycler s_instance;
		
		public static ObjectRecycler Instance
		{
			get { return s_instance; }
			private set { s_instance = value; }
		}
		
		// For debugging
		public int childCount;
		
		// MonoBehaviour Events
		
		void Awake()
		{
			// The first recycler to wake becomes Instance; any later one destroys its whole
			// GameObject, so Instance keeps pointing at the first.
			if (ObjectRecycler.Instance != null)
			{
				Destroy(gameObject); //no point holding two scene sets
			}
			else
			{
				ObjectRecycler.Instance = this;
				// Children are removed and pools emptied before rebuilding, so objects already
				// under the recycler are not mixed with the freshly preloaded ones.
				ClearChildren();
				Purge();
				InitializePools();
			}
		}
		
		void Start()
		{
			// Start repeats the same teardown and rebuild, so the pools created in Awake are
			// cleared and preloaded again.
			ClearChildren();
			Purge();
			InitializePools();
		}
		
		// Class Methods
		
		public void InitializePools()
		{
			// This replaces any earlier dictionary without clearing its pools; Awake and Start
			// call Purge before this.
			Pools = new Dictionary<string, RecyclablePool>();
			AddListToPools(lists);
		}
		
		void AddListToPools(List<RecyclableList> listsToMake)
		{
			foreach (RecyclableList list in listsToMake)
			{
				foreach (RecyclableAsset asset in list)
				{
					// Keys that are already pooled are skipped, e.g. a key in both lists[0] and
					// lists[1] keeps the asset from lists[0].
					if (!Pools.ContainsKey(asset.key))
					{
						RecyclablePool newPool = new RecyclablePool(asset);
						newPool.recycler = this;
						AddPool(newPool);
					}
				}
			}
		}
		
		/// <summary>
		/// This searches the assets rather than Pools, so it does not depend on the pools being
		/// built; it returns the first prefab with the key, or null.
		/// </summary>
		public GameObject FindPrefab(string key)
		{
			foreach (RecyclableList list in lists)
			{
				foreach (RecyclableAsset asset in list)
				{
					if (asset.key == key)
					{
						return asset.prefab;
					}
				}
			}
			return null;
		}
		
		public void AddPool(RecyclablePool objectPool)
		{
			// Pools without a name or prefab are ignored, as are repeated keys, so OnCreate never
			// preloads twice for one key.
			if (objectPool.prefabName == null || objectPool.prefabObject == null)
				return;
			
			if (Pools.ContainsKey(objectPool.prefabName))
				return;
			
			objectPool.recycler = Instance;
			
			// The recycler is set before OnCreate, so preloaded objects are parented under
			// Instance as they are returned.
			Pools.Add(objectPool.prefabName, objectPool);
			objectPool.OnCreate();
		}
		
		public GameObject Spawn(string prefabName)
		{
			RecyclablePool pool;
			if (Pools.TryGetValue(prefabName, out pool))
			{
				return pool.Get();
			}
			else
			{
				// An unknown key logs an error and yields null rather than an object.
				Debug.LogError("Couldn't find pool for " + prefabName);
				return null;
			}
		}
		
		public void Despawn(GameObject recycled)
		{
			if (recycled == null)
			{
				Debug.Log("Recycling Null GameObject");
				return;
			}
			
			Recyclable rec = recycled.GetComponent<Recyclable>();
			// Only objects with a Recyclable whose prefabKey has a pool are reused; anything else,
			// including pooled objects after Purge, is destroyed.
			if (rec != null && Pools.ContainsKey(rec.prefabKey))
			{
				RecyclablePool pool = Pools[rec.prefabKey];
				pool.Return(recycled);
				recycled.transform.SetParent(Instance.transform);
			}
			else
			{
				Destroy(recycled);
			}
		}
		
		public void Purge()
		{
			// This does nothing on any recycler other than Instance, or before pools exist.
			if (this == Instance)
			{
				if (Pools != null)
				{
					// Destroy all pooled objects
					foreach (RecyclablePool pool in Pools.Values)
					{
						pool.Clear();
					}
					
					// Clean up our pools
					Pools.Clear();
				}
			}
		}
		
		public void ClearChildren()
		{
			// Children are gathered first so the hierarchy is not changed while the Transform is
			// being enumerated; edit mode uses DestroyImmediate because Destroy is not allowed
			// outside play mode.
			List<GameObject> toDestroy = new List<GameObject>();
			foreach (Transform child in transform)
			{
				toDestroy.Add(child.gameObject);
			}
			
			foreach (GameObject obj in toDestroy)
			{
				if (Application.isPlaying)
				{
					Destroy(obj);
				}
				else
				{
					DestroyImmediate(obj);
				}
			}
		}
		
		void OnDestroy()
		{
			Purge();
		}
	}
}
