namespace Lanretor.Util {
	using UnityEngine;
	using System.Collections;

	/// <summary>
	/// Coroutine helpers that move objects over time, driven by Time.deltaTime.
	/// </summary>
	public static class Actions {
		/// <summary>
		/// Swaps the positions of two objects
		/// </summary>
		/// <returns>The objects.</returns>
		/// <param name="objectA">Object a.</param>
		/// <param name="objectB">Object b.</param>
		/// <param name="time">Time.</param>
		/// <param name="completionHandler">Completion handler.</param>
		/// <typeparam name="T1">The 1st type parameter.</typeparam>
		/// <typeparam name="T2">The 2nd type parameter.</typeparam>
		public static IEnumerator SwapObjects<T1, T2> (T1 objectA, T2 objectB, float time, System.Action<T1, T2> completionHandler = null)
			where T1: Component
			where T2: Component 
		{
			// The start positions are captured once, so the lerp ends exactly on each object's
			// original position even though both transforms change every frame.
			Vector3 posA = objectA.transform.position;
			Vector3 posB = objectB.transform.position;

			float i = 0.0f;
			// A time of 0 makes the rate infinity, so i jumps straight to 1 and the swap finishes
			// in one frame. For example, a time of 0.5 gives a rate of 2, which takes about 30
			// frames at 60 fps.
			float rate = 1.0f / time;
			while (i < 1.0f) {
				i += Time.deltaTime * rate;
				// Clamping makes the last frame land exactly at t = 1 instead of overshooting the
				// target.
				i = Mathf.Min (i, 1.0f);

				objectA.transform.position = Vector3.Lerp (posA, posB, i);
				objectB.transform.position = Vector3.Lerp (posB, posA, i);
				yield return null;
			}

			if (completionHandler != null) {
				completionHandler (objectA, objectB);
			}
		}

		/// <summary>
		/// Swaps the positions of two objects and smoothly animates the swap
		/// </summary>
		/// <returns>The objects.</returns>
		/// <param name="objectA">Object a.</param>
		/// <param name="objectB">Object b.</param>
		/// <param name="time">Time.</param>
		/// <param name="completionHandler">Completion handler.</param>
		/// <typeparam name="T1">The 1st type parameter.</typeparam>
		/// <typeparam name="T2">The 2nd type parameter.</typeparam>
		public static IEnumerator SmoothSwapObjects<T1, T2> (T1 objectA, T2 objectB, float time, System.Action<T1, T2> completionHandler = null)
			where T1: Component
			where T2: Component 
		{
			Vector3 posA = objectA.transform.position;
			Vector3 posB = objectB.transform.position;

			float i = 0.0f;
			float rate = 1.0f / time;
			while (i < 1.0f) {
				i += Time.deltaTime * rate;
				i = Mathf.Min (i, 1.0f);

				// SmoothStep eases the motion in and out. For example, i = 0.25 gives a ratio of
				// 0.15625.
				float interpolationRatio = Mathf.SmoothStep(0, 1, i);
				objectA.transform.position = Vector3.Lerp (posA, posB, interpolationRatio);
				objectB.transform.position = Vector3.Lerp (posB, posA, interpolationRatio);
				yield return null;
			}

			if (completionHandler != null) {
				completionHandler (objectA, objectB);
			}
		}

		/// <summary>
		/// Moves the object to its new location
		/// </summary>
		/// <returns>Coroutine animator.</returns>
		/// <param name="anObject">The object to animate</param>
		/// <param name="startPos">The starting location to animate from</param>
		/// <param name="endPos">The ending location to animate to</param>
		/// <param name="time">The amount of time it takes to complete the animation</param>
		/// <param name="completionHandler">Callback handler for when the animation finishes</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IEnumerator MoveObject<T> (T anObject, Vector3 startPos, Vector3 endPos, float time, System.Action<T> completionHandler = null) 
			where T: Component
		{
			// The start position is passed in rather than read from the object, so the object
			// snaps to startPos on the first frame.
			float i = 0.0f;
			float rate = 1.0f / time;

			while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                i = Mathf.Min (i, 1.0f);

				anObject.transform.position = Vector3.Lerp (startPos, endPos, i);

                yield return null;
			}

			if (completionHandler != null) {
				completionHandler (anObject);
			}
		}

		/// <summary>
		/// Moves the object to its new location and animates it with a smooth interpolator
		/// </summary>
		/// <returns>Coroutine animator.</returns>
		/// <param name="anObject">The object to animate</param>
		/// <param name="startPos">The starting location to animate from</param>
		/// <param name="endPos">The ending location to animate to</param>
		/// <param name="time">The amount of time it takes to complete the animation</param>
		/// <param name="completionHandler">Callback handler for when the animation finishes</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IEnumerator SmoothMoveObject<T> (T anObject, Vector3 startPos, Vector3 endPos, float time, System.Action<T> completionHandler = null) 
			where T: Component
		{
			float i = 0.0f;
			float rate = 1.0f / time;

			while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                i = Mathf.Min (i, 1.0f);

				anObject.transform.position = Vector3.Lerp (startPos, endPos, Mathf.SmoothStep (0, 1, i));

                yield return null;
			}

			if (completionHandler != null) {
				completionHandler (anObject);
			}
		}

		/// <summary>
		/// Waits the amount of time designated
		/// </summary>
		/// <returns>The coroutine.</returns>
		/// <param name="anObject">The object passed to the callback</param>
		/// <param name="time">The amount of time to wait</param>
		/// <param name="completionHandler">Callback handler for when the wait finishes</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IEnumerator WaitObject<T>(T anObject, float time, System.Action<T> completionHandler = null) 
            where T:Component
        {
            // The wait is counted in frames scaled by deltaTime, so it runs slower or pauses when
            // timeScale changes.
            float i = 0.0f;
            float rate = 1.0f / time;

            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                i = Mathf.Min(i, 1.0f);

                yield return null;
            }

            if (completionHandler != null) {
            	completionHandler (anObject);
            }
        }
	}
}
