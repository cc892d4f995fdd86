/*
 * This component goes on every pooled object. prefabKey names its pool, and the pool raises
 * OnSpawn and OnRecycle as it hands the object out and takes it back. Return and DelayedRecycling
 * send the object to the recycler singleton.
 */
using System.Collections;
using UnityEngine;

namespace Lanretor.Recycler
{
	public class Recyclable : MonoBehaviour
	{
		public delegate void DidRecycle();
		public delegate void DidSpawn();
		
		public string prefabKey;
        public RecyclablePlacer placer; // who has this one?
		Coroutine recyclingRoutine;

		public event DidRecycle OnRecycleDelegate;

		public event DidSpawn OnSpawnDelegate;
		public virtual void OnRecycle()
		{
			if (OnRecycleDelegate != null) OnRecycleDelegate();
		}

		public virtual void OnSpawn()
		{
			if (OnSpawnDelegate != null) OnSpawnDelegate();
		}

		/// <summary>
		/// Calling this again cancels the pending timer, so only the latest duration counts.
		/// </summary>
		public void DelayedRecycling(float duration)
		{
			if (recyclingRoutine != null)
			{
				StopCoroutine(recyclingRoutine);
				recyclingRoutine = null;
			}
			recyclingRoutine = StartCoroutine(RecyclingRoutine(duration));
		}

		IEnumerator RecyclingRoutine(float duration)
		{
			yield return new WaitForSeconds(duration);
			Return();
			recyclingRoutine = null;
		}

		public void Return()
		{
			ObjectRecycler.Instance.Despawn(gameObject);
            placer = null;
		}
		
		public void OnDestroy()
		{
		}
		
		// Allow outside callbacks
		
		public void AddRecycleListener(DidRecycle cycle)
		{
			// Assignment replaces every earlier handler, including ones added through the event,
			// so only one listener is kept.
			OnRecycleDelegate = cycle;
		}
		
		public void RemoveRecycleListener()
		{
			OnRecycleDelegate = null;
		}
		
		public void AddSpawnListener(DidSpawn cycle)
		{
			OnSpawnDelegate = cycle;
		}
		
		public void RemoveSpawnListener()
		{
			OnSpawnDelegate = null;
		}
	}
}
