using System.Collections;
using UnityEngine;

namespace Lanretor.Util {
	/// <summary>
	/// A routine run as a coroutine on its owner, which can be stopped from outside. Like any
	/// coroutine it also ends when the owner is disabled or destroyed.
	/// </summary>
	public class Task {
		MonoBehaviour _owner;
		IEnumerator _routine;
		Coroutine _coroutine;
		bool _running;

		public Task(MonoBehaviour owner, IEnumerator routine, bool autoStart)
		{
			_owner = owner;
			_routine = routine;
			if (autoStart)
			{
				_running = true;
				_coroutine = _owner.StartCoroutine(Run());
			}
		}

		/// <summary>
		/// Ends the routine; it does not resume. Stopping twice is harmless.
		/// </summary>
		public void Stop()
		{
			_running = false;
			if (_coroutine != null && _owner != null)
			{
				_owner.StopCoroutine(_coroutine);
			}
			_coroutine = null;
		}

		IEnumerator Run()
		{
			// The flag is checked between steps as well, so a Stop from inside the routine itself
			// ends it at its next yield.
			while (_running && _routine.MoveNext())
			{
				yield return _routine.Current;
			}
			_running = false;
		}
	}
}
