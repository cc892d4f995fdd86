using System;
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;

namespace Lanretor.Input {
	/// <summary>
	/// Recognizes a tap when a touch ends, if it moved no more than maxDeltaDistance centimetres on
	/// each axis and lasted no longer than maxTapDuration seconds.
	/// </summary>
	public class TapGestureRecognizer : GestureRecognizer {

		public int consecutiveTapsRequired = 1;
		public int simuletaneousTapsRequired = 1;
		public float maxTapDuration = MAX_TAP_DURATION_DEFAULT;
		public float maxDeltaDistance = MAX_DELTA_DISTANCE_DEFAULT;
		public float maxConsecutiveTapInterval = MAX_CONSECUTIVE_TAP_INTERVAL;
		public float maxSimultaneousTapInterval = MAX_SIMULTANEOUS_TAP_INTERVAL;

		private static float MAX_TAP_DURATION_DEFAULT = 0.125f;
		private static float MAX_DELTA_DISTANCE_DEFAULT = 0.2f;
		private static float MAX_CONSECUTIVE_TAP_INTERVAL = 0.125f;
		private static float MAX_SIMULTANEOUS_TAP_INTERVAL = 0.125f;

		private float _touchBeganTime;

		private int _tapsPerformed;

		public TapGestureRecognizer()
			: this(MAX_TAP_DURATION_DEFAULT, MAX_DELTA_DISTANCE_DEFAULT) {
		}

		/// <summary>
		/// Settings not passed here keep their field defaults.
		/// </summary>
		public TapGestureRecognizer(float maxTapDuration, float maxDeltaDistance) {
			this.maxTapDuration = maxTapDuration;
			this.maxDeltaDistance = maxDeltaDistance;
		}

		protected internal override void TouchesEnded(List<TouchPlus> touches) {
			// State returns to Possible right after recognition, so each qualifying touch in one
			// batch fires Recognized.
			if (this.State == GestureRecognizerState.Possible) {
				foreach (TouchPlus touch in touches) {
					if (MeetsTapRequirements(touch)) {
						this.State = GestureRecognizerState.Recognized;
					}
				}
			}
		}

		private bool MeetsTapRequirements(TouchPlus touch) {
			// A pixel offset divided by pixels per centimetre gives centimetres. Example: 30 px at
			// 128 px/cm is about 0.23 cm, above the 0.2 default, so it is not a tap. The axes are
			// checked separately, not by diagonal distance.
			if (Math.Abs(touch.position.x - touch.startPosition.x) / InputManager.Instance.PixelsPerCentimeterX > maxDeltaDistance) {
				return false;
			}

			if (Math.Abs(touch.position.y - touch.startPosition.y) / InputManager.Instance.PixelsPerCentimeterY > maxDeltaDistance) {
				return false;
			}

			// Max duration check. Also if the touch is longer than max duration based on the starting time of the touch
			// the touch may actually be shorter than the max duration if a lag spike occured and the event wasn't dispatched
			// until long after the touch actually began. To fix this we need to check if there are multiple frames between
			// the start of the touch and the end of the touch. If there is more than one frame in between then we know the
			// real duration of the touch is too long. However if there is only 1 frame between the start and end of the touch
			// then we need to check the amount of time between those frames. If the amount of time is longer than max duration
			// then we know it was a lag spike that messed up the duration of the touch and we can still classify it as a tap.
			// If the amount of time between the start and end frame is shorter than max duration then the touch was just too
			// long for us to ecognize as a tap.
			if (Time.time > touch.startTime + maxTapDuration) {
				if ((touch.frameCount - touch.startFrameCount) == 1 && Time.unscaledDeltaTime > maxTapDuration) {
					return true;
				}
				return false;
			}
			return true;
		}
	}
}
