/*
 * Shows a charge level by setting the image's fill amount; Trigger does nothing.
 */
using Lanretor.Util;
using UnityEngine;
using UnityEngine.UI;

public class ChargeBar : MonoBehaviour
{
    public Image image;

    public void SetProgress(float progress)
    {
        image.fillAmount = progress;
    }

    public void Trigger()
    {

    }
}
