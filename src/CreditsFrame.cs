/*
 * Fills a scrolling credits screen with rich-text markup, starts it at the top, and moves it down
 * a fixed step each frame until it reaches the bottom. A double tap within 0.2 seconds, or the
 * back action, closes the screen by hiding the current frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanretor.UI;
using NorriZo;
using Lanretor.Util;

public class CreditsFrame : Frame
{

	public Text creditsText;
    public ScrollRect scrollRect;

    /// <summary>
    /// Time of the previous tap. It starts at zero, so a first tap alone closes the frame only if
    /// it lands within the first 0.2 seconds of play time.
    /// </summary>
    float lastTapTime = 0;
    float doubleTapTime = 0.2f;

	// Use this for initialization
	void Start ()
    {
        // The text is set once here; the size and color tags take effect only when rich text is
        // enabled on the Text component.
        creditsText.text = "\n <size=92><color=#82D6FA>NorriZo</color></size>\n\n\n" +
                            "Credits.By the crazy creatures at Lanretor\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.Game Designer</size></color>\n" +
                            "Sam Porter\n" +
                            "Dana Cole\n" +
                            "Lee Marsh\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.Developers</size></color>\n" +
                            "Kim Hollis\n" +
                            "Jo Banks\n" +
                            "Ray Dunn\n" +
                            "Max Ford\n" +
                            "Tom Avery\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.Art Director</size></color>\n" +
                            "Ari Quinn\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.Artists</size></color>\n" +
                            "Ari Quinn\n" +
                            "Bea Stone\n" +
                            "Cal Weston\n" +
                            "Eve Harlan\n" +
                            "Gus Lane\n" +
                            "Hal Brook\n" +
                            "Ivy Marlow\n\n" +
                            
                            "<color=#00FF1EFF><size=64>Credits.Sound Designer</size></color>\n" +
                            "Noel Ashby\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.Voiceover Talents</size></color>\n" +
                            "Noel Ashby\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.QA Testers</size></color>\n" +
                            "Ora Vance\n" +
                            "Ned Pryce\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.Beta Testers</size></color>\n\n\n" +

                            "<color=#00FF1EFF><size=64>Credits.Special Thanks To</size></color>\n" +
                            "Sunny Corner Diner\n" +
                            "Hilltop Grocery\n" + 
                            "© 2017 Lanretor Inc. All Rights Reserved.";

        // A normalized position of 1 is the top of a ScrollRect, so the credits start at their
        // first line.
        scrollRect.verticalNormalizedPosition = 1;

    }

    void Update()
    {
        // The step is per frame, not per second, so the speed follows the frame rate: at 60 frames
        // per second the position drops 0.03 a second and a full pass takes about 33 seconds.
        if (scrollRect.verticalNormalizedPosition > 0)
            scrollRect.verticalNormalizedPosition -= 0.0005f;
    }

    public void DidTap()
    {   
        // Example: taps at 5.00 and 5.15 seconds close the frame, because 5.15 is less than 5.20.
        // lastTapTime is updated either way, so each tap opens a new window.
        if(Time.time < lastTapTime + doubleTapTime)
        {
            DidPressBack();
        }

        lastTapTime = Time.time;
        
    }

    public override void DidPressBack()
    {
        base.DidPressBack();
        // After the base back handling, the frame is also hidden through RMFrameManager.
        RMFrameManager.Instance.HideCurrent(true);
    }
}
