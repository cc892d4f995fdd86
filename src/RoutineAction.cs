/*
 * Keeps one tracked coroutine per component: StartAction stops any tracked run before starting
 * ActionRoutine, which subclasses override. The base routine only waits one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoutineAction : MonoBehaviour
{

	private Coroutine actionRoutine;

	public virtual void StartAction()
	{
		StopAction();

		actionRoutine = StartCoroutine(ActionRoutine());
	}

	public virtual void StopAction()
	{
		if (actionRoutine != null)
		{
			StopCoroutine(actionRoutine);
			actionRoutine = null;
		}
	}

	protected virtual IEnumerator ActionRoutine()
	{
		yield return null;
	}
}
