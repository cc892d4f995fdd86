/*
 * Despawns its object through ObjectRecycler lifeTime seconds after each spawn. Recycling cancels
 * the pending timer so it cannot despawn the object later. The wait object is built once in Awake,
 * so changing lifeTime afterwards has no effect.
 */
using System.Collections;
using System.Collections.Generic;
using Lanretor.Recycler;
using UnityEngine;

[RequireComponent(typeof(Recyclable))]
public class TimedRecycle : MonoBehaviour {
	public float lifeTime = 1.0f;
	
	private Recyclable recyclable;
	private Coroutine routine;
	private WaitForSeconds recycleCoroutineTimer;

	protected virtual void Awake()
	{
		recyclable = this.GetComponent<Recyclable>();
		recyclable.AddRecycleListener(DidRecycle);
		recyclable.AddSpawnListener(DidSpawn);
		recycleCoroutineTimer = new WaitForSeconds(lifeTime);
	}

	protected virtual void DidRecycle()
	{
		if(routine != null)
		{
			StopCoroutine(routine);
		}
	}

	protected virtual void DidSpawn()
	{
		routine = StartCoroutine (DelayedRoutine ());
	}

	private IEnumerator DelayedRoutine()
	{
		yield return recycleCoroutineTimer;
		Recycle();
	}

	private void Recycle()
	{
		ObjectRecycler.Instance.Despawn(this.gameObject);
	}
}
