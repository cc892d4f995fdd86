/*
 * Flashes an image as a tap metronome, green for tapDuration seconds and then red for tapSpacing
 * seconds, repeating until it is stopped from the context menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanretor;
 
public class TapTester : MonoBehaviour 
{
	public Coroutine routine;
	public GameManager manager;
	public Image image;

	public float tapSpacing = 0.1f;
	public float tapDuration = 0.1f;

	[ContextMenu("Start Test")]
	public void StartRoutine()
	{
		// Stopping the previous run first leaves a single loop changing the colour.
		if(routine != null)
		{
			StopCoroutine(routine);
		}

		routine = StartCoroutine(StartTesting());
	}

	[ContextMenu("Stop Test")]
	public void StopRoutine()
	{
		if(routine != null)
		{
			StopCoroutine(routine);
		}
	}

	/// <summary>
	/// The loop never ends on its own; it stops only through StopCoroutine or when its GameObject
	/// is deactivated or destroyed.
	/// </summary>
	public IEnumerator StartTesting()
	{
		while(true)
		{
			image.color = Color.green;

			yield return new WaitForSeconds(tapDuration);

			image.color = Color.red;

			yield return new WaitForSeconds(tapSpacing);
		}
	}
}
