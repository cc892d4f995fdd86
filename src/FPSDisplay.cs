/*
 * Shows a smoothed frames-per-second count as dark blue text in the top-left corner, sized at
 * start to 2% of screen height.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{

    float deltaTime = 0.0f;
    Rect rect;
    GUIStyle style;
    Color textColor;
    int fontSize;

    void Start()
    {
        int w = Screen.width, h = Screen.height;
               rect = new Rect(0, 0, w, h * 2 / 100);
        textColor = new Color(0, 0, 0.5f, 1);
        fontSize = h * 2 / 100;
        style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = fontSize;
        style.normal.textColor = textColor;
    }

    void Update()
    {
        // Moving average that closes 10% of the gap each frame, e.g. 0.02 toward 0.01 gives 0.019.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int fps = Mathf.RoundToInt(1.0f / deltaTime);
       GUI.Label(rect, fps.ToString(), style);
    }
}
