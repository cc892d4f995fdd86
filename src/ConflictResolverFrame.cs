/*
 * A reusable two-choice modal. ShowModal fills the four texts and stores a callback; each button
 * then reports its choice to that callback and hides the current frame. ShowModal must run before
 * either button is pressed, so that the callback is set.
 */
using UnityEngine;
using UnityEngine.UI;
using NorriZo;

public class ConflictResolverFrame : MonoBehaviour
{
    public Text title;
    public Text desc;
    public Text okButtonText;
    public Text cancelButtonText;

    public delegate void Callback(bool didConfirm);
    protected Callback callback;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void ShowModal(string title, string desc, string okButtonText, string cancelButtonText, Callback callback)
    {
        this.title.text = title;
        this.desc.text = desc;
        this.okButtonText.text = okButtonText;
        this.cancelButtonText.text = cancelButtonText;

        this.callback = callback;
    }

    public void HideModal()
    {
        RMFrameManager.Instance.HideCurrent(true);
    }

    public void DidConfirm()
    {
        // The choice is reported before the frame is hidden.
        callback.Invoke(true);
        HideModal();
    }

    public void DidCancel()
    {
        callback.Invoke(false);
        HideModal();
    }

    
}
