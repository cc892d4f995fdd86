/*
 * Marks a spot where a pooled object is shown as a child. Replace fills it using GetKey, Return
 * gives the object back, and destroying the placer returns its object. Play mode draws from the
 * recycler's pools, while edit mode instantiates prefabs directly.
 */
using UnityEngine;

namespace Lanretor.Recycler
{
	[ExecuteInEditMode]
	public class RecyclablePlacer : MonoBehaviour
	{
		public string key;
		public GameObject instance;
		public bool replaceOnStart = true;
		
		public virtual void Start()
		{
			if (replaceOnStart)
				Replace();
		}
		
		public virtual string GetKey()
		{
			return key;
		}
		
		public virtual void Replace()
		{
			string prefabKey = GetKey();
			
			if (Application.isPlaying)
			{
				// Only the new object is left under the placer, and resetting its local transform
				// makes it take the placer's position, rotation and scale.
				transform.ClearAllChildren();
				instance = ObjectRecycler.Instance.Spawn(prefabKey);
                instance.GetComponent<Recyclable>().placer = this;
                instance.transform.SetParent(transform);
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;
				instance.transform.localScale = Vector3.one;
			}
			else
			{
				// The recycler is found by the tag ObjectRecycler and the prefab is instantiated
				// outside any pool; an unknown key leaves instance unchanged.
				ObjectRecycler recycler = GameObject.FindGameObjectWithTag("ObjectRecycler").GetComponent<ObjectRecycler>();
				GameObject obj = recycler.FindPrefab(prefabKey);
				if (obj != null)
				{
					instance = Instantiate(obj);
                    instance.GetComponent<Recyclable>().placer = this;
                    instance.transform.SetParent(transform);
					instance.transform.localPosition = Vector3.zero;
					instance.transform.localRotation = Quaternion.identity;
					instance.transform.localScale = Vector3.one;
				}
			}
		}
		
		public void Return()
		{
            if (Application.isPlaying)
            {
                if (instance != null)
                {
                    ObjectRecycler.Instance.Despawn(instance);
                    instance = null;
                }
            }
            else
            {
                // Edit-mode objects were never pooled, so they are destroyed outright along with
                // any other children.
                DestroyImmediate(instance);
                instance = null;

                transform.ClearAllChildrenImmediate();
            }
        }

        public void OnDestroy()
        {
            // Return tied to recyclable prefab
            if (instance != null)
            {
                // Going through the Recyclable clears its placer link as well as despawning the
                // object.
                Recyclable recyclable = instance.GetComponent<Recyclable>();
                recyclable.Return();
            }
        }

        // Sever what this controls in the stupid choking hazard case
        public void Unhook()
        {
            // After this, destroying the placer no longer returns the former instance.
            instance = null;
        }
    }
}
