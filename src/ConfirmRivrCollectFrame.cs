/*
 * Confirmation dialog for collecting Rivr earnings. It shows the amount from RivrDataManager in a
 * localized message, and Collect asks the post-game frame to collect before closing.
 */
using UnityEngine;
using Lanretor.UI;
using DG.Tweening;
using Lanretor.Util;

public class ConfirmRivrCollectFrame : ScalingFrame
{
    [SerializeField]
    private UnityEngine.UI.Text messageText;

    void Start()
    {
        messageText.text = Localizer.GetFormattedText("post.rivrconfirm", ((int)SingletonBehaviour<RivrDataManager>.Instance.GetCoinsToCollect()).ToString());
    }

    public override void DidPressAndroidBack()
    {
        // The Android back button is ignored unless this frame has focus.
        if (isFocused == true)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    public void DidPressCollect()
    {
        SingletonBehaviour<GameManager>.Instance.postGameFrame.ConfirmedCollectRivrEarnings();
        DidPressBack();
    }
}
