/*
 * Fill bar driven by DOTween. Both AnimateTo overloads first pause and drop any running fill tween
 * and pending hide call, so a newer request overrides an older one. One overload sets the fill
 * instantly and hides the bar. The other tweens the fill from the current value over half a second
 * and hides the bar after shownDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Util;
using DG.Tweening;


public class TrickBar : MonoBehaviour
{
    public GameObject root;
    public float currentValue;
    private Tweener floatTweener;
    private Tween hideTween;

    public Image fill;
    [SerializeField]
    private Image powerImage;

    public void SetPowerImage(Sprite spriteImage) {
        this.powerImage.sprite = spriteImage;
    }

    private void Reload()
    {
        currentValue = 0;

    }
    public void Hide()
    {
        root.SetActive(false);
    }
    public void Show()
    {
        root.SetActive(true);
    }

    /// <summary>
    /// Jumps currentValue and the fill straight to targetvalue and hides the root at once, so the
    /// next timed call tweens from this value.
    /// </summary>
    public void AnimateTo(float targetvalue)
    {
        if (floatTweener != null)
        {
            floatTweener.Pause();
            floatTweener = null;
        }
        if (hideTween != null)
        {
            hideTween.Pause();
            hideTween = null;
        }

        currentValue = targetvalue;

        fill.fillAmount = targetvalue;

        Hide();
    }

    public void AnimateTo(float targetvalue, float shownDuration)
    {
        if (floatTweener != null)
        {
            floatTweener.Pause();
            floatTweener = null;
        }
        if (hideTween != null)
        {
            hideTween.Pause();
            hideTween = null;
        }
        // Each update rewrites currentValue, so an interrupted tween resumes from where the bar
        // visibly stopped. For example, a tween cut at 0.3 on its way to 1 makes the next call
        // start from 0.3.
        floatTweener = DOVirtual.Float(currentValue, targetvalue, 0.5f, (float x) =>
        {
            currentValue = x;

            fill.fillAmount = x;
        });
        hideTween = DOVirtual.DelayedCall(shownDuration, () =>
        {
            Hide();
        });
    }
}
