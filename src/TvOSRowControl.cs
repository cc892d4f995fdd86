/*
 * Turns touch callbacks into normalized positions for its own events: each touch handler builds a
 * 0..1 point and invokes its event with that point, and DidButtonPress forwards presses unchanged.
 */
using UnityEngine;
using UnityEngine.Events;

public class TvOSRowControl : MonoBehaviour {
    /// <summary>
    /// Reference resolution that play-mode touch positions are divided by; with the default, a
    /// touch at (960, 270) becomes (0.5, 0.25).
    /// </summary>
    public Vector2 anchors = new Vector2(1920,1080);

    public DragMovedEvent dragMoved;
    public TouchEndEvent touchEnded;
    public TouchBeginEvent touchBegan;

    public TouchButtonPressEvent buttonPress;

    public void DidMoveDrag(Touch touch){
        if (dragMoved != null){
            Vector2 touchPoint = Vector2.zero;
            // Outside play mode the Touch is ignored, and the mouse position divided by the
            // current screen size is used instead; the begin and end handlers make the same split.
            if (Application.isPlaying)
            {
                touchPoint = touch.position;
                touchPoint.x /= anchors.x;
                touchPoint.y /= anchors.y;
            }
            else
            {
                touchPoint = Input.mousePosition;
                touchPoint.x /= Screen.width;
                touchPoint.y /= Screen.height;
            }
            dragMoved.Invoke(touchPoint);
        }

    }

    public void DidBeginTouch(Touch touch){
        if (touchBegan != null){
            Vector2 touchPoint = Vector2.zero;
            if (Application.isPlaying)
            {
                touchPoint = touch.position;
                touchPoint.x /= anchors.x;
                touchPoint.y /= anchors.y;
            }
            else
            {
                touchPoint = Input.mousePosition;
                touchPoint.x /= Screen.width;
                touchPoint.y /= Screen.height;
            }
            touchBegan.Invoke(touchPoint);
        }
    }

    public void DidEndTouch(Touch touch){
        if (touchEnded != null){
            Vector2 touchPoint = Vector2.zero;
            if (Application.isPlaying)
            {
                touchPoint = touch.position;
                touchPoint.x /= anchors.x;
                touchPoint.y /= anchors.y;
            }
            else
            {
                touchPoint = Input.mousePosition;
                touchPoint.x /= Screen.width;
                touchPoint.y /= Screen.height;
            }
            touchEnded.Invoke(touchPoint);
        }
    }

    public void DidButtonPress(){
        if (buttonPress != null)
        {
            buttonPress.Invoke();
        }
    }
}
