/*
 * Central touch hub. Each phase override wraps Unity Touch values in TouchPlus objects keyed by
 * fingerId and raises a per-touch event for each one. It then hands the phase's batch to every
 * registered GestureRecognizer in registration order, and raises the batch event last. A finger
 * keeps the same TouchPlus instance across phases, so its start data carries from Began through to
 * Ended. On awake it also derives world-units-per-pixel and pixels-per-centimetre factors, which
 * recognizers read through the singleton to measure movement physically.
 */
using System;
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;

namespace Lanretor.Input {

	public class InputManager : SingletonBehaviour<InputManager> {

		#region EVENTS

		/// <summary>
		/// Every event here uses remove-then-add, so a handler is held at most once however often
		/// it subscribes.
		/// </summary>
		public event Action<TouchPlus> TouchBeganEvent {
			add { _touchBeganEvent -= value; _touchBeganEvent += value; }
			remove { _touchBeganEvent -= value; }
		}

		public event Action<List<TouchPlus>> TouchesBeganEvent {
			add { _touchesBeganEvent -= value; _touchesBeganEvent += value; }
			remove { _touchesBeganEvent -= value; }
		}

		public event Action<TouchPlus> TouchMovedEvent {
			add { _touchMovedEvent -= value; _touchMovedEvent += value; }
			remove { _touchMovedEvent -= value; }
		}

		public event Action<List<TouchPlus>> TouchesMovedEvent {
			add { _touchesMovedEvent -= value; _touchesMovedEvent += value; }
			remove { _touchesMovedEvent -= value; }
		}

		public event Action<TouchPlus> TouchEndedEvent {
			add { _touchEndedEvent -= value; _touchEndedEvent += value; }
			remove { _touchEndedEvent -= value; }
		}

		public event Action<List<TouchPlus>> TouchesEndedEvent {
			add { _touchesEndedEvent -= value; _touchesEndedEvent += value; }
			remove { _touchesEndedEvent -= value; }
		}

		public event Action<TouchPlus> TouchCanceledEvent {
			add { _touchCanceledEvent -= value; _touchCanceledEvent += value; }
			remove { _touchCanceledEvent -= value; }
		}

		public event Action<List<TouchPlus>> TouchesCanceledEvent {
			add { _touchesCanceledEvent -= value; _touchesCanceledEvent += value; }
			remove { _touchesCanceledEvent -= value; }
		}

		public event Action<TouchPlus> TouchStationaryEvent {
			add { _touchStationaryEvent -= value; _touchStationaryEvent += value; }
			remove { _touchStationaryEvent -= value; }
		}

		public event Action<List<TouchPlus>> TouchesStationaryEvent {
			add { _touchesStationaryEvent -= value; _touchesStationaryEvent += value; }
			remove { _touchesStationaryEvent -= value; }
		}

		#endregion

		#region MEMBERS

		/// <summary>
		/// Backing delegates stay null until something subscribes, which is why each raise is
		/// guarded by a null check.
		/// </summary>
		private Action<TouchPlus> _touchBeganEvent;
		private Action<List<TouchPlus>> _touchesBeganEvent;
		private Action<TouchPlus> _touchMovedEvent;
		private Action<List<TouchPlus>> _touchesMovedEvent;
		private Action<TouchPlus> _touchEndedEvent;
		private Action<List<TouchPlus>> _touchesEndedEvent;
		private Action<TouchPlus> _touchCanceledEvent;
		private Action<List<TouchPlus>> _touchesCanceledEvent;
		private Action<TouchPlus> _touchStationaryEvent;
		private Action<List<TouchPlus>> _touchesStationaryEvent;

		/// <summary>
		/// World units per screen pixel on each axis. It stays zero until
		/// ComputePixelsToPointsMultiplier runs with an orthographic camera.
		/// </summary>
		private Vector2 _pixelsToPoints;
		/// <summary>
		/// Centimetres per inch. Dividing dots per inch by it gives dots per centimetre, e.g. 326 /
		/// 2.54 ≈ 128.3.
		/// </summary>
		private const float _inchesToCentimeters = 2.54f;
		private float _pixelsPerCentimeter;
		private float _pixelsPerCentimeterX;
		private float _pixelsPerCentimeterY;

		/// <summary>
		/// Dispatch follows insertion order. Duplicates are allowed, so a recognizer added twice
		/// receives each batch twice.
		/// </summary>
		private List<GestureRecognizer> _gestureRecognizers = new List<GestureRecognizer>();
		/// <summary>
		/// One TouchPlus per fingerId. Entries are only ever added here, so a finger id seen again
		/// reuses and updates its earlier object.
		/// </summary>
		private Dictionary<int, TouchPlus> _touches = new Dictionary<int, TouchPlus>();
		/// <summary>
		/// Scratch lists, one per phase, are cleared at the start of each call and passed by
		/// reference. Listeners must copy a batch if they need it after the next call for that
		/// phase.
		/// </summary>
		private List<TouchPlus> _liveTouchesBegan = new List<TouchPlus>();
		private List<TouchPlus> _liveTouchesMoved = new List<TouchPlus>();
		private List<TouchPlus> _liveTouchesEnded = new List<TouchPlus>();
		private List<TouchPlus> _liveTouchesCanceled = new List<TouchPlus>();
		private List<TouchPlus> _liveTouchesStationary = new List<TouchPlus>();

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Zero until computed, and left unchanged if the camera passed in is perspective.
		/// </summary>
		public Vector2 PixelsToPoints {
			get { return _pixelsToPoints; }
		}

		/// <summary>
		/// Averaged density from ScreenHelper.PPI; the X and Y variants use the per-axis DPI
		/// values.
		/// </summary>
		public float PixelsPerCentimeter {
			get { return _pixelsPerCentimeter; }
		}

		public float PixelsPerCentimeterX {
			get { return _pixelsPerCentimeterX; }
		}

		public float PixelsPerCentimeterY {
			get { return _pixelsPerCentimeterY; }
		}

		#endregion

		#region MONOBEHAVIOUR METHODS

		/// <summary>
		/// Requires a main camera at awake. If Camera.main is null, the orthographic check
		/// dereferences it and throws.
		/// </summary>
		protected override void SingleAwake() {
			ComputePixelsToPointsMultiplier(Camera.main);
			ComputePixelsToCentimetersMultipler();
		}

		#endregion

		#region PUBLIC METHODS

		public void AddGestureRecognizer(GestureRecognizer gestureRecognizer) {
			_gestureRecognizers.Add(gestureRecognizer);
		}

		/// <summary>
		/// The recognizer is reset first so it leaves in the Possible state. List.Remove drops only
		/// the first occurrence of a duplicate.
		/// </summary>
		public void RemoveGestureRecognizer(GestureRecognizer gestureRecognizer) {
			gestureRecognizer.Reset();
			_gestureRecognizers.Remove(gestureRecognizer);
		}

		public void RemoveAllGestureRecognizers() {
			foreach (GestureRecognizer gestureRecognizer in _gestureRecognizers) {
				gestureRecognizer.Reset();
			}
			_gestureRecognizers.Clear();
		}

		public bool HasGestureRecognizer(GestureRecognizer gestureRecognizer) {
			return _gestureRecognizers.Contains(gestureRecognizer);
		}

		/// <summary>
		/// Example: orthographicSize 5, aspect 16/9, screen 1920x1080 gives a world of about 17.78
		/// by 10 units, so both factors are about 0.00926 units per pixel.
		/// </summary>
		public void ComputePixelsToPointsMultiplier(Camera camera) {
			if (!camera.orthographic)
				return;

			Vector2 worldSize = new Vector2(camera.aspect * camera.orthographicSize * 2, camera.orthographicSize * 2);
			_pixelsToPoints = new Vector2(worldSize.x / Screen.width, worldSize.y / Screen.height);
		}

		/// <summary>
		/// Example: a PPI of 326 gives about 128.3 pixels per centimetre, so a 0.2 cm tolerance is
		/// roughly 26 pixels.
		/// </summary>
		public void ComputePixelsToCentimetersMultipler() {
			_pixelsPerCentimeter = ScreenHelper.PPI / _inchesToCentimeters; 
			_pixelsPerCentimeterX = ScreenHelper.XDPI / _inchesToCentimeters;
			_pixelsPerCentimeterY = ScreenHelper.YDPI / _inchesToCentimeters;
		}

		#endregion

		#region PROTECTED/PRIVATE METHODS

		/// <summary>
		/// Order matters: per-touch events fire inside the loop, before any recognizer sees the
		/// batch, and the batch event comes last. An existing entry is refreshed through
		/// IngestTouch, which records the new start position, time and frame when the phase is
		/// Began.
		/// </summary>
		protected override void TouchesBegan(List<Touch> touches) {
			_liveTouchesBegan.Clear();
			foreach(Touch touch in touches) {
				TouchPlus touchPlus;
				if (_touches.ContainsKey(touch.fingerId)) {
					touchPlus = _touches[touch.fingerId];
					touchPlus.IngestTouch(touch);
				} else {
					touchPlus = new TouchPlus(touch);
					_touches.Add(touch.fingerId, touchPlus);
				}

				if (_touchBeganEvent != null)
					_touchBeganEvent(touchPlus);

				_liveTouchesBegan.Add(touchPlus);
			}

			// An empty input list produces no recognizer calls and no batch event.
			if (_liveTouchesBegan.Count > 0) {
				foreach (GestureRecognizer gestureRecognizer in _gestureRecognizers) {
					// A recognizer that sets Recognized fires its event synchronously inside this
					// loop. Adding or removing recognizers from such a handler changes the list
					// being enumerated, and List enumeration throws on that.
					gestureRecognizer.TouchesBegan(_liveTouchesBegan);
				}
				if (_touchesBeganEvent != null)
					_touchesBeganEvent(_liveTouchesBegan);
			}
		}

		/// <summary>
		/// Same flow as TouchesBegan. A finger first seen here still gets a new TouchPlus, but its
		/// start fields keep their defaults because the phase is not Began.
		/// </summary>
		protected override void TouchesMoved(List<Touch> touches) {
			_liveTouchesMoved.Clear();
			foreach (Touch touch in touches) {
				TouchPlus touchPlus;
				if (_touches.ContainsKey(touch.fingerId)) {
					touchPlus = _touches[touch.fingerId];
					touchPlus.IngestTouch(touch);
				} else {
					touchPlus = new TouchPlus(touch);
					_touches.Add(touch.fingerId, touchPlus);
				}

				if (_touchMovedEvent != null)
					_touchMovedEvent(touchPlus);

				_liveTouchesMoved.Add(touchPlus);
			}

			if (_liveTouchesMoved.Count > 0) {
				foreach (GestureRecognizer gestureRecognizer in _gestureRecognizers) {
					gestureRecognizer.TouchesMoved(_liveTouchesMoved);
				}
				if (_touchesMovedEvent != null)
					_touchesMovedEvent(_liveTouchesMoved);
			}
		}

		/// <summary>
		/// Same flow for ended touches. The TouchPlus stays in the dictionary afterwards, and
		/// recognizers such as taps evaluate distance and duration here.
		/// </summary>
		protected override void TouchesEnded(List<Touch> touches) {
			_liveTouchesEnded.Clear();
			foreach (Touch touch in touches) {
				TouchPlus touchPlus;
				if (_touches.ContainsKey(touch.fingerId)) {
					touchPlus = _touches[touch.fingerId];
					touchPlus.IngestTouch(touch);
				} else {
					touchPlus = new TouchPlus(touch);
					_touches.Add(touch.fingerId, touchPlus);
				}

				if (_touchEndedEvent != null)
					_touchEndedEvent(touchPlus);

				_liveTouchesEnded.Add(touchPlus);
			}

			if (_liveTouchesEnded.Count > 0) {
				foreach (GestureRecognizer gestureRecognizer in _gestureRecognizers) {
					gestureRecognizer.TouchesEnded(_liveTouchesEnded);
				}
				if (_touchesEndedEvent != null)
					_touchesEndedEvent(_liveTouchesEnded);
			}
		}

		/// <summary>
		/// Same flow for canceled touches, which are also kept in the dictionary.
		/// </summary>
		protected override void TouchesCanceled(List<Touch> touches) {
			_liveTouchesCanceled.Clear();
			foreach (Touch touch in touches) {
				TouchPlus touchPlus;
				if (_touches.ContainsKey(touch.fingerId)) {
					touchPlus = _touches[touch.fingerId];
					touchPlus.IngestTouch(touch);
				} else {
					touchPlus = new TouchPlus(touch);
					_touches.Add(touch.fingerId, touchPlus);
				}

				if (_touchCanceledEvent != null)
					_touchCanceledEvent(touchPlus);

				_liveTouchesCanceled.Add(touchPlus);
			}

			if (_liveTouchesCanceled.Count > 0) {
				foreach (GestureRecognizer gestureRecognizer in _gestureRecognizers) {
					gestureRecognizer.TouchesCanceled(_liveTouchesCanceled);
				}
				if (_touchesCanceledEvent != null)
					_touchesCanceledEvent(_liveTouchesCanceled);
			}
		}

		/// <summary>
		/// Same flow for stationary touches. Each call refreshes frameCount on every held finger.
		/// </summary>
		protected override void TouchesStationary(List<Touch> touches) {
			_liveTouchesStationary.Clear();
			foreach (Touch touch in touches) {
				TouchPlus touchPlus;
				if (_touches.ContainsKey(touch.fingerId)) {
					touchPlus = _touches[touch.fingerId];
					touchPlus.IngestTouch(touch);
				} else {
					touchPlus = new TouchPlus(touch);
					_touches.Add(touch.fingerId, touchPlus);
				}

				if (_touchStationaryEvent != null)
					_touchStationaryEvent(touchPlus);

				_liveTouchesStationary.Add(touchPlus);
			}

			if (_liveTouchesStationary.Count > 0) {
				foreach (GestureRecognizer gestureRecognizer in _gestureRecognizers) {
					gestureRecognizer.TouchesStationary(_liveTouchesStationary);
				}
				if (_touchesStationaryEvent != null)
					_touchesStationaryEvent(_liveTouchesStationary);
			}
		}

		#endregion
	}
}
