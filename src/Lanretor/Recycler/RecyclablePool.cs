/*
 * Holds the idle copies of one prefab on a stack and tracks handed-out copies in a set. Get reuses
 * an idle copy or instantiates a new one, activates it and raises OnSpawn. Return raises
 * OnRecycle, parents the copy under the recycler and stacks it inactive. Every copy must carry a
 * Recyclable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.Recycler
{
	[Serializable]
	public class RecyclablePool
	{
		public ObjectRecycler recycler;

		public string prefabName;
		public GameObject prefabObject;
		
		public Stack<GameObject> objectsList;
		public HashSet<GameObject> usedObjects;
		public int preloadCount;
		
		public RecyclablePool()
		{
			objectsList = new Stack<GameObject>();
			usedObjects = new HashSet<GameObject>();
		}
		
		public RecyclablePool(RecyclableAsset asset)
		{
			objectsList = new Stack<GameObject>();
			usedObjects = new HashSet<GameObject>();
			
			prefabName = asset.key;
			prefabObject = asset.prefab;
			preloadCount = asset.preloadCount;
		}
		
		public void OnCreate()
		{
			// HACK - make enough objects
			for (int i = 0; i < preloadCount; i++)
			{
    			// Create a fresh prefab
        		GameObject obj = GameObject.Instantiate(prefabObject);
        		// Preloaded copies are named prefabName plus index, e.g. key Coin with
        		// preloadCount 2 gives Coin0 and Coin1. They go straight through Return, so they
        		// start inactive on the stack.
        		obj.name = prefabName + i.ToString();
                
        		// Recycle it
        		Return(obj);
			}
		}
		
		public GameObject Get()
		{
			GameObject obj = Pop();
			obj.SetActive(true);
			
			// Tell the object it was picked
			if (obj != null)
                obj.GetComponent<Recyclable>().OnSpawn();
            
			usedObjects.Add(obj);
			return obj;
		}
		
		public void Return(GameObject item)
		{
            // Couldn't recycle
            if (item == null) return;
            
            if (item != null)
			    item.GetComponent<Recyclable>().OnRecycle();

            if (Application.isPlaying && recycler != null)
				item.transform.SetParent(recycler.transform);
			if (usedObjects.Contains(item))
				usedObjects.Remove(item);
			
			Push(item);
			item.SetActive(false);
		}

		// MARK: Delegate proxy methods
		GameObject Pop()
		{
			if (objectsList.Count > 0)
			{
				return objectsList.Pop();
			}
			// An empty stack means a fresh copy, so the pool grows as far as demand requires.
			return GameObject.Instantiate(prefabObject);
		}

		void Push(GameObject obj)
		{
            Recyclable rec = obj.GetComponent<Recyclable>();
            // Only copies whose Recyclable prefabKey equals this pool's key are kept. Others are
            // destroyed, including preloaded copies of a prefab whose prefabKey differs from the
            // asset key.
            if (rec != null && rec.prefabKey == prefabName)
            {
				objectsList.Push(obj);
			}
			else
			{
				if (Application.isPlaying)
				{
					GameObject.Destroy(obj);
				}
				else
				{
					GameObject.DestroyImmediate(obj);
				}
			}
		}
		
		public void Clear()
		{
			// Afterwards the pool has no prefab, so a later Get has nothing to instantiate. Idle
			// copies are destroyed, and handed-out copies are recycled and then destroyed.
			prefabName = null;
			prefabObject = null;
			recycler = null;
			
			if (Application.isPlaying)
			{
				foreach (GameObject obj in objectsList)
				{
					GameObject.Destroy(obj);
				}
			}
			else
			{
				foreach (GameObject obj in objectsList)
				{
					GameObject.DestroyImmediate(obj);
				}
			}
			
			foreach (GameObject obj in usedObjects)
			{
				if (obj != null)
                {
                    obj.GetComponent<Recyclable>().OnRecycle();
                    GameObject.Destroy(obj);
                }
			}
			objectsList.Clear();
		}
	}
}
