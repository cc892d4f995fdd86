/*
 * Modal with a message and confirm and cancel buttons; ShowModal sets the texts and callback, and
 * each button closes the frame before reporting true or false.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoButtonModalFrame : ScalingFrame
{
    public delegate void Callback(bool didConfirm);

    public Text desc, okButtonText, cancelButtonText;

    protected TwoButtonModalFrame.Callback callback;

    public void ShowModal(string desc, string okButtonText, string cancelButtonText, TwoButtonModalFrame.Callback callback)
    {
        this.desc.text = desc;
        this.okButtonText.text = okButtonText;
        this.cancelButtonText.text = cancelButtonText;
        this.callback = callback;
    }

    /// <summary>
    /// ShowModal must run first, since the callback is invoked after the frame closes and must not
    /// be null.
    /// </summary>
    public void DidConfirm()
    {
        DidPressBack();
        callback(true);
    }

    public void DidCancel()
    {
        DidPressBack();
        callback (false);
    }

    public override void DidPressAndroidBack()
    {
        if (isFocused)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    public override void DidPressBack()
    {
        base.DidPressBack();
    }
}
