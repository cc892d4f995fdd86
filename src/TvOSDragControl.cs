/*
 * Holds serializable touch-begin, touch-end and drag events that pass a Touch, plus a jump event,
 * for wiring in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class TvOSDragControl : MonoBehaviour {
    public TVTouchEvent DidBeginTouch;
    public TVTouchEvent DidEndTouch;
    public TVTouchEvent DidMoveDrag;

    public UnityEvent DidPressJump;

    public bool hasTouches;
}

[System.Serializable]
public class TVTouchEvent: UnityEvent<Touch>{}
