/*
 * Base for touch gesture recognizers. InputManager feeds each phase's batch of TouchPlus objects
 * into the protected internal Touches* hooks, which subclasses override. Setting State to
 * Recognized fires the Recognized event and then resets State to Possible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.Input {
	public enum GestureRecognizerState {
		Possible,
		Recognized,
		Failed
	}

	public abstract class GestureRecognizer {
		public event Action<GestureRecognizer> Recognized
		{
			// Removing before adding keeps a handler subscribed at most once, so subscribing twice
			// does not make it fire twice.
			add { _recognized -= value; _recognized += value; }
			remove { _recognized -= value; }
		}
		
		private Action<GestureRecognizer> _recognized;

		public bool enabled = true;

		private GestureRecognizerState _state;

		public GestureRecognizerState State {
			get { return _state; }
			// Handlers see State as Recognized while the event runs. Once Reset returns, State
			// reads Possible again, so callers never observe it staying Recognized.
			set {
				_state = value;
				if (_state == GestureRecognizerState.Recognized) {
					FireRecognizedEvent();
					Reset();
				}
			}
		}

		protected GestureRecognizer() {
		}

		protected virtual void FireRecognizedEvent() {
			if (_recognized != null) {
				_recognized(this);
			}
		}

		/// <summary>
		/// Writes the field directly rather than the State property, so resetting never raises the
		/// Recognized event.
		/// </summary>
		public virtual void Reset() {
			_state = GestureRecognizerState.Possible;
		}

		protected internal virtual void TouchesBegan(List<TouchPlus> touches) {

		}
		
		protected internal virtual void TouchesMoved(List<TouchPlus> touches) {

		}
		
		protected internal virtual void TouchesEnded(List<TouchPlus> touches) {

		}
		
		protected internal virtual void TouchesCanceled(List<TouchPlus> touches) {

		}
		
		protected internal virtual void TouchesStationary(List<TouchPlus> touches) {

		}
	}
}
