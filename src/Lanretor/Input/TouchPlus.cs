/*
 * Mutable copy of a Unity Touch that InputManager keeps one per finger and updates each phase. On
 * Began it also records the start position, time and frame, so later phases can measure distance,
 * duration and frame span.
 */
using UnityEngine;

namespace Lanretor.Input {
	public class TouchPlus {
		
		public int id;
		public Vector2 position;
		public Vector2 rawPosition;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
		public float pressure;
		public float maximumPossiblePressure;
		public TouchType type;
		public float altitudeAngle;
		public float azimuthAngle;
		public float radius;
		public float radiusVariance;

		public Vector2 startPosition;
		public float startTime;
		public int frameCount;
		public int startFrameCount;
		
		public TouchPlus(Touch touch) {
			IngestTouch(touch);
		}

		/// <summary>
		/// Subtracts the last delta, e.g. position (100,50) with delta (4,-2) gives (96,52).
		/// </summary>
		public Vector2 PreviousPosition
		{
			get
			{
				return position - deltaPosition;
			}
		}
		
		public void IngestTouch(Touch touch) {
			id = touch.fingerId;
			position = touch.position;
			rawPosition = touch.rawPosition;
			deltaPosition = touch.deltaPosition;
			deltaTime = touch.deltaTime;
			tapCount = touch.tapCount;
			phase = touch.phase;
			// frameCount is stamped on every ingest, but startFrameCount only on Began, so their
			// difference counts the frames the touch spanned.
			frameCount = Time.frameCount;
			
			if (phase == TouchPhase.Began) {
				startPosition = position;
				startTime = Time.time;
				startFrameCount = Time.frameCount;
			}
		}
		
		public override string ToString() {
			return string.Format("[TouchPlus] id: {0}, phase: {1}, position: {2}", id, phase, position);
		}
		
		
	}

}
