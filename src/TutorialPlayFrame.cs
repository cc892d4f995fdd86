/*
 * A frame whose play button starts the intro: pressing it disables the button, then after 0.1
 * seconds plays the intro and hides every frame.
 */
using Lanretor.UI;
using NorriZo;
using UnityEngine.UI;

public class TutorialPlayFrame : Frame
{
    public Button playButton;

    public void DidPressPlay()
    {
        playButton.interactable = false;

        // Cancels any pending call so repeat presses cannot queue a second close.
        CancelInvoke("CloseMenu");
        Invoke("CloseMenu", 0.1f);
    }

    private void CloseMenu()
    {
        GameManager.Instance.PlayIntro();
        RMFrameManager.Instance.HideAll(true);
    }
}
