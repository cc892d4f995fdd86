/*
 * Logs swipe gestures that a FingersScript reports: every state change is logged, and the end of a
 * swipe adds a separate line. Start creates one swipe recognizer, subscribes Swipe_Updated to it
 * and registers it with FingersScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DigitalRubyShared;

public class FingerTouchProcessor : MonoBehaviour {

    public FingersScript FingersScript;
    public Vector2 center;

    // Use this for initialization
    void Start()
    {
        // FingersScript must already be set, for example in the inspector, before Start runs.
        var swipeGesture = new SwipeGestureRecognizer();
        swipeGesture.Updated += Swipe_Updated;
        FingersScript.AddGesture(swipeGesture);
    }

    private void Tap_Updated(GestureRecognizer gesture, System.Collections.Generic.ICollection<DigitalRubyShared.GestureTouch> touches)
    {
        var tapGesture = gesture as TapGestureRecognizer;
        if (gesture.State == GestureRecognizerState.Ended)
        { }
    }

    private void Swipe_Updated(GestureRecognizer gesture, System.Collections.Generic.ICollection<DigitalRubyShared.GestureTouch> touches)
    {
        var swipeGesture = gesture as SwipeGestureRecognizer;
        // The `as` cast matches because only the swipe recognizer calls this handler.
        if (swipeGesture.State == GestureRecognizerState.Ended)
        {
            Debug.Log("SWIPE");
        }
        // Runs for every state, so an ended swipe logs "SWIPE" and then its Ended state.
        Debug.Log("STATE: " + swipeGesture.State);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
