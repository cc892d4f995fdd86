/*
 * Serializable UnityEvent types, so touch handlers can be wired in the inspector; three carry a
 * Vector2 and the button press carries nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class DragMovedEvent : UnityEvent<Vector2> {}

[System.Serializable]
public class TouchEndEvent : UnityEvent<Vector2> { }

[System.Serializable]
public class TouchBeginEvent : UnityEvent<Vector2> { }

[System.Serializable]
public class TouchButtonPressEvent : UnityEvent { }
