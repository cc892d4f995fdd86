/*
 * Drives an InputManager with scripted touches, one touch phase per engine frame, and records what
 * reaches its listeners: the x delta of each moved touch and the number of recognized taps. The
 * constructor creates a main camera and the manager, subscribes both listeners and registers a
 * TapGestureRecognizer before any touch is sent. Each test therefore starts with empty records.
 */
using System.Collections.Generic;
using Lanretor.Input;
using UnityEngine;
using Xunit;
using Input = UnityEngine.Input;

namespace NorriZo.Tests
{
    // Touches reach the game as GameManager takes them: moves steer, a tap jumps.
    [Collection("Engine")]
    public class InputTests : EngineTest
    {
        readonly List<float> moves = new List<float>();
        int taps;

        public InputTests()
        {
            InputManager input = null;
            EngineLoop.Build(() =>
            {
                new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                input = new GameObject("Input").AddComponent<InputManager>();
            });
            input.ObserveTouches();
            input.TouchMovedEvent += touch => moves.Add(touch.deltaPosition.x);
            var tap = new TapGestureRecognizer();
            tap.Recognized += recognizer => taps++;
            input.AddGestureRecognizer(tap);
        }

        /// <summary>
        /// Sets a single touch for finger 0 at height 900 and advances one frame of dt. A sequence
        /// of calls is therefore one touch's phases spread over successive frames.
        /// </summary>
        static void Touch(TouchPhase phase, float x, float dx = 0f, float dt = 1f / 30f)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, 900f), deltaPosition = new Vector2(dx, 0f) });
            EngineLoop.Frame(dt);
        }

        [Fact]
        public void DragSteersAndTapJumps()
        {
            Touch(TouchPhase.Began, 100f);
            Touch(TouchPhase.Moved, 180f, 80f);
            Touch(TouchPhase.Ended, 180f);
            // Only the Moved frame reports a delta, and a touch that moved is not counted as a
            // tap.
            Assert.Equal(new[] { 80f }, moves);
            Assert.Equal(0, taps);

            Touch(TouchPhase.Began, 500f);
            Touch(TouchPhase.Ended, 500f);
            Assert.Equal(1, taps);
        }

        // Too long a touch is no tap, unless its one frame was a lag spike.
        [Theory]
        [InlineData(1, 0.3f, 1)]
        [InlineData(2, 0.1f, 0)]
        public void TapDuration(int frames, float frameTime, int expected)
        {
            // A touch of one 0.3 s frame still taps, while two frames of 0.1 s each, 0.2 s in all,
            // do not. The length of a single frame is not held against the touch.
            Touch(TouchPhase.Began, 500f);
            for (int i = 1; i < frames; i++)
            {
                Touch(TouchPhase.Stationary, 500f, 0f, frameTime);
            }
            Touch(TouchPhase.Ended, 500f, 0f, frameTime);
            Assert.Equal(expected, taps);
        }
    }
}
