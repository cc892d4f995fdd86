// Small working replacement for Fingers (DigitalRubyShared) gestures, written from FingerTouchProcessor's calls:
// FingersScript feeds the touches of UnityEngine.Input to the gestures added to it, once a frame. A swipe is a
// touch that moves at least SwipeDistance pixels: Executing while it moves, Ended when it lifts. A tap is a touch
// that lifts within TapSeconds, having moved less than TapDistance pixels. Updated fires on each such state.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    /// <summary>
    /// The Fingers enum also has Began and EndPending; they are absent here, so no gesture ever
    /// reports a Began state.
    /// </summary>
    public enum GestureRecognizerState
    {
        Possible,
        Executing,
        Ended,
        Failed,
    }

    public class GestureTouch
    {
        public GestureTouch(int id, float x, float y)
        {
            Id = id;
            X = x;
            Y = y;
        }

        public int Id { get; private set; }
        public float X { get; private set; }
        public float Y { get; private set; }
    }

    public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

    public abstract class GestureRecognizer
    {
        private Vector2 start;
        private float startTime;
        private bool tracking;

        public event GestureRecognizerUpdated Updated;

        public GestureRecognizerState State { get; private set; }

        // One finger: the first touch down is followed until it lifts.
        internal void Process(Touch touch)
        {
            GestureTouch current = new GestureTouch(touch.fingerId, touch.position.x, touch.position.y);
            if (touch.phase == TouchPhase.Began)
            {
                tracking = true;
                start = touch.position;
                startTime = Time.unscaledTime;
                State = GestureRecognizerState.Possible;
                return;
            }
            if (!tracking)
            {
                return;
            }
            float distance = Vector2.Distance(start, touch.position);
            bool lifted = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            GestureRecognizerState next = Recognize(distance, Time.unscaledTime - startTime, lifted && touch.phase == TouchPhase.Ended);
            if (lifted)
            {
                tracking = false;
            }
            if (next != State || (next == GestureRecognizerState.Executing && touch.phase == TouchPhase.Moved))
            {
                State = next;
                if (next != GestureRecognizerState.Possible && next != GestureRecognizerState.Failed && Updated != null)
                {
                    Updated(this, new List<GestureTouch> { current });
                }
            }
        }

        protected abstract GestureRecognizerState Recognize(float distance, float seconds, bool lifted);
    }

    public class SwipeGestureRecognizer : GestureRecognizer
    {
        private const float SwipeDistance = 50f;

        protected override GestureRecognizerState Recognize(float distance, float seconds, bool lifted)
        {
            if (distance < SwipeDistance)
            {
                return lifted ? GestureRecognizerState.Failed : GestureRecognizerState.Possible;
            }
            return lifted ? GestureRecognizerState.Ended : GestureRecognizerState.Executing;
        }
    }

    public class TapGestureRecognizer : GestureRecognizer
    {
        private const float TapDistance = 20f;
        private const float TapSeconds = 0.5f;

        protected override GestureRecognizerState Recognize(float distance, float seconds, bool lifted)
        {
            if (distance >= TapDistance || seconds > TapSeconds)
            {
                return GestureRecognizerState.Failed;
            }
            return lifted ? GestureRecognizerState.Ended : GestureRecognizerState.Possible;
        }
    }

    public class FingersScript : MonoBehaviour
    {
        private readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();

        public void AddGesture(GestureRecognizer gesture)
        {
            if (gesture != null && !gestures.Contains(gesture))
            {
                gestures.Add(gesture);
            }
        }

        private void Update()
        {
            if (Input.touchCount == 0)
            {
                return;
            }
            // Only the first touch reaches the gestures, and the mouse is never read, so nothing
            // is recognized without a touch screen. Fingers' FingersScript follows further fingers
            // too and by default treats the mouse pointer as a finger.
            Touch touch = Input.touches[0];
            foreach (GestureRecognizer gesture in gestures.ToArray())
            {
                gesture.Process(touch);
            }
        }
    }
}
